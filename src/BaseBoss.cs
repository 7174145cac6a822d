/*
 * A stationary boss that takes part in the round's damage system. Init places it, registers its
 * damagable and sets up health with OnDead as the death callback. It then starts a loop that every
 * attackDelay seconds, while gameplay runs, applies attackDamage to each damagable that
 * DamagablesHolder returns in attackRange. On death it stops the loop and leaves the damagable
 * list, removes its radar marker if one was given, sends the defeat events, completes the game and
 * destroys itself.
 */
using System.Collections;
using Scripts.Services.Jobs.Providers.Objective.Events;
using UnityEngine;

/// <summary>
/// Boss of a Boss round, on the enemies' side: it stands where it spawned, hits every fighter of
/// the player's squad around it, and its death completes the round.
/// </summary>
[RequireComponent(typeof(DamagableComponent))]
public class BaseBoss : MonoBehaviour
{
    [SerializeField] private float maxHealth = 500f;
    [SerializeField] private float attackDamage = -10f;
    [SerializeField] private float attackRange = 200f;
    [SerializeField] private float attackDelay = 2f;

    private HealthComponent healthComponent;
    private DamagableComponent damagableComponent;
    /// <summary>
    /// Opaque marker passed back to RadarSystem on death; it stays null if SetRadarmarker was never
    /// called.
    /// </summary>
    private object radarMarker;

    void Awake()
    {
        healthComponent = GetComponent<HealthComponent>();
        damagableComponent = GetComponent<DamagableComponent>();
    }

    public void Init(Vector2 _position)
    {
        transform.position = _position;
        damagableComponent.GroupId = AttackGroupId.Player;
        // Registering makes the boss findable by attacks; OnDead removes it again so nothing
        // targets it after death.
        damagableComponent.AddToList();
        healthComponent.Init(maxHealth, OnDead);
        StartCoroutine(AttackLoop());
    }

    public void SetRadarmarker(object _marker)
    {
        radarMarker = _marker;
    }

    IEnumerator AttackLoop()
    {
        while (true)
        {
            // The wait comes first, so the first hit lands attackDelay seconds after Init; while
            // gameplay is paused the loop keeps waiting without hitting.
            yield return new WaitForSeconds(attackDelay);
            if (!GameFlowManager.GameplayRun)
            {
                continue;
            }

            // The range is passed squared, the same way AttackableComponent passes its distances:
            // 200 becomes 40000.
            var targets = GameManager.Instance.DamagablesHolder.GetDamagablesInRange(transform.position,
                AttackGroupId.Player, attackRange * attackRange, AttackType.Splash);
            foreach (var pair in targets)
            {
                pair.Key.ReceiveDamage(attackDamage, null, DeadReason.OutOfHealth);
            }
        }
    }

    private void OnDead(DeadReason _reason)
    {
        // Stopping the coroutines ends the attack loop, so no hit lands after death.
        StopAllCoroutines();
        damagableComponent.RemoveFromList();
        if (RadarSystem.Instance != null)
        {
            RadarSystem.Instance.RemoveRadarPoint(radarMarker);
        }

        EventsSystem.ProccessEvent(new BossDefeatedEvent());
        EventsSystem.ProccessEvent(new DefeatBossJobEvent()
        {
            ID = GameManager.Instance.RoundStats.BossLevelOnField,
            Reason = _reason
        });

        // The game completes only after both events are sent, so listeners see the defeat before
        // the round ends.
        GameManager.Instance.CompliteGame();
        Destroy(gameObject);
    }
}
