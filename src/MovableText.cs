/*
 * Holds one floating label: its text, its color, a fade alpha applied through the CanvasGroup, and
 * the time it has been shown. MovableManager reads that time to animate the label and to expire
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MovableText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI label;
    [SerializeField]
    private CanvasGroup canvasGroup;

    public float Offset;
    public DateTime _startTime;
    public float _lifetime;
    public Transform _tr;

    public float LifeTime { get { return _lifetime; } }
    public DateTime StartTime { get { return _startTime; } }
    public float Alpha 
    { 
        get
        { 
            return canvasGroup.alpha;
        }

        set
        {
            canvasGroup.alpha = value;
        }
    }

    public float Height { get { return label.rectTransform.rect.height; } }

    public Transform CachedTransform { get { return _tr; } }

    private void Awake()
    {
        // Caches the transform. Reset works through _tr, so it can only run after Awake.
        _tr = transform;
    }

    public void Reset()
    {
        Offset = 0;
        _lifetime = 0;
        Alpha = 1;
        _tr.localScale = Vector3.one;

        // Parks the label at -1000 on each axis until the manager gives it a real position.
        _tr.localPosition = new Vector3(-1000, -1000, -1000);
    }

    public void InitText(string text, Color color)
    {
        label.color = color;
        label.text = text;
        // StartTime decides the label's place in MovableManager's newest-first sort.
        _startTime = TimeUtil.UtcNow;

        gameObject.SetActive(true);
    }

    private void Update()
    {
        // Lifetime advances only while the object is active, since Unity does not call Update on
        // inactive objects.
        _lifetime += Time.deltaTime;
    }
}
