using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen root (canvas) kept across scene loads, so open panels survive them; a root that a
/// later scene brings gives way. Watches the screen and reports orientation changes.
/// </summary>
public class UIRoot : MonoBehaviour
{
    [SerializeField]
    private CanvasScaler scaler;

    [SerializeField]
    private AudioListener mainAudioListener;

    private static UIRoot instance;

    private Orientation currentOrientation;

    /// <summary>
    /// Raised first on a turn; panels and views relayout here.
    /// </summary>
    public static event Action<Orientation> OnChangeOrientation;

    /// <summary>
    /// Raised after OnChangeOrientation, once the relayout is done.
    /// </summary>
    public static event Action<Orientation> OnPostChangeOrientation;

    public static UIRoot Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIRoot>();
            }
            return instance;
        }
    }

    public Orientation CurrentOrientation
    {
        get { return currentOrientation; }
    }

    public CanvasScaler Scaler
    {
        get { return scaler; }
    }

    public AudioListener MainAudioListener
    {
        get { return mainAudioListener; }
    }

    private void Awake()
    {
        currentOrientation = GetScreenOrientation();
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        Orientation orientation = GetScreenOrientation();
        if (orientation == currentOrientation)
        {
            return;
        }
        currentOrientation = orientation;
        if (OnChangeOrientation != null)
        {
            OnChangeOrientation(orientation);
        }
        if (OnPostChangeOrientation != null)
        {
            OnPostChangeOrientation(orientation);
        }
    }

    private static Orientation GetScreenOrientation()
    {
        return Screen.width > Screen.height ? Orientation.Landscape : Orientation.Portrait;
    }
}
