using UnityEngine;

/// <summary>
/// Power-up missile: starts at the main snake's head, flies straight along its rotation and
/// blows up on the first enemy or destructible it reaches, or after its range.
/// </summary>
public class MissleAttack : BaseAttack
{
    [SerializeField] private float range = 800f;
    [SerializeField] private float damage = -50f;
    [SerializeField] private float hitRadius = 32f;

    private float distanceFlown;

    void Start()
    {
        cachedTr.position = GameManager.Instance.GameMode.MainSnake.HeadActor.Transform.position;
    }

    void Update()
    {
        float angle = cachedTr.eulerAngles.z * Mathf.Deg2Rad;
        float step = flySpeed * Time.deltaTime;
        cachedTr.position += new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle)) * step;
        distanceFlown += step;

        var hit = GameManager.Instance.DamagablesHolder.GetDamagablesInRange(cachedTr.position, AttackGroupId.Enemies,
            hitRadius * hitRadius, AttackType.Direct);
        foreach (var pair in hit)
        {
            pair.Key.ReceiveDamage(damage, null, DeadReason.OutOfHealth);
        }

        if (hit.Count > 0 || distanceFlown >= range)
        {
            Destroy(gameObject);
        }
    }
}
