using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The art of an attack: it flies from the attacker to its target and then reports what it hit.
/// A fly speed of 0 lands at once.
/// </summary>
public class BaseAttack : MonoBehaviour
{
    [SerializeField] protected float flySpeed = 800f;

    protected Transform cachedTr;

    public Transform CachedTransform => cachedTr;

    protected virtual void Awake()
    {
        cachedTr = transform;
    }

    /// <summary>
    /// _target is what the hit lands on, or null when only the callback matters.
    /// </summary>
    public virtual void StartAttack(ActorModel _model, DamagableComponent _target, Transform _from, Transform _to,
                                    Vector2 _forward, Vector3 _offset, Action<List<DamagableComponent>> _onApply,
                                    float _multiplier)
    {
        cachedTr.position = _from.position + _offset;
        StartCoroutine(Fly(_target, _to, _onApply));
    }

    IEnumerator Fly(DamagableComponent _target, Transform _to, Action<List<DamagableComponent>> _onApply)
    {
        while (flySpeed > 0f && _to != null)
        {
            Vector3 toTarget = _to.position - cachedTr.position;
            float step = flySpeed * Time.deltaTime;
            if (toTarget.sqrMagnitude <= step * step)
            {
                break;
            }
            cachedTr.position += toTarget.normalized * step;
            yield return null;
        }

        var hit = new List<DamagableComponent>();
        if (_target != null)
        {
            hit.Add(_target);
        }
        _onApply?.Invoke(hit);
    }
}
