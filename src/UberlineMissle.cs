using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Strike of the Uber power-up: sweeps along a straight line and hits every enemy and
/// destructible it passes once, then goes back to the pool. Speed is in units per 1/60 s.
/// </summary>
public class UberlineMissle : MonoBehaviour
{
    [SerializeField] private float damage = -100f;
    [SerializeField] private float hitRadius = 48f;

    private readonly List<DamagableComponent> alreadyHit = new List<DamagableComponent>();
    private Vector2 direction;
    private float speed;
    private float distanceLeft;

    public void Setup(Vector2 _direction, float _speed, float _distance)
    {
        direction = _direction;
        speed = _speed;
        distanceLeft = _distance;
        alreadyHit.Clear();
    }

    /// <summary>
    /// Turns the strike art along the line it sweeps.
    /// </summary>
    public void SetAttackType(bool _vertical)
    {
        transform.rotation = Quaternion.Euler(0, 0, _vertical ? 0 : 90);
    }

    void Update()
    {
        if (distanceLeft <= 0f)
        {
            return;
        }

        float step = Mathf.Min(speed * 60f * Time.deltaTime, distanceLeft);
        transform.position += (Vector3)(direction * step);
        distanceLeft -= step;

        foreach (var pair in GameManager.Instance.DamagablesHolder.GetDamagablesInRange(transform.position,
                     AttackGroupId.Enemies, hitRadius * hitRadius, AttackType.Direct))
        {
            if (!alreadyHit.Contains(pair.Key))
            {
                alreadyHit.Add(pair.Key);
                pair.Key.ReceiveDamage(damage, null, DeadReason.OutOfHealth);
            }
        }

        if (distanceLeft <= 0f)
        {
            GameManager.Instance.GamePool.ReturnPoolable(PublicVariables.UBER_ATTACK, gameObject);
        }
    }
}
