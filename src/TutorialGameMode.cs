/*
 * Runs the tutorial round on top of SimpleGameMode, driven by calls to its public methods. After
 * the base setup, the main snake is taken off movement updates. Enemies and the portal go to
 * transforms placed in the scene, and loot drops become tutorial containers. Movement can be
 * frozen by scaling the delta passed to movement subscribers, and attacks by a shared
 * zero-distance effect. Every damagable group gets 1 health.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialGameMode : SimpleGameMode
{
    public Transform enemyPos1;
    public Transform enemyPos2;
    public Transform portalPos;

    public GameObject containerTutorial;

    public Callbacks.EmptyCallback containerCollected;
    public DamagableComponent destructable;

    public BaseActor firstEnemy;
    public BaseActor secondEnemy;

    /// <summary>
    /// Built once and reused, so RestoreAttacks removes the same instances that StopAttacks added.
    /// </summary>
    private List<AbilityEffectModel> noAttackEffects;
    /// <summary>
    /// Multiplies the movement delta: 1 for normal speed, 0 to freeze.
    /// </summary>
    private float moveCoef = 1f;

    /// <summary>
    /// The base call must come first, since it creates MainSnake.
    /// </summary>
    public override void InitGame(IGameModeSetting _setting, CameraFolower _camerafolower)
    {
        base.InitGame(_setting, _camerafolower);
        MainSnake.UnassignMovementUpdates();
    }

    /// <summary>
    /// Multiplies attack distance by 0 for the snake's current actors; the list is built on the
    /// first call only.
    /// </summary>
    public void StopAttacks()
    {
        if (noAttackEffects == null)
        {
            noAttackEffects = new List<AbilityEffectModel>();
            noAttackEffects.Add(new AbilityEffectModel()
            {
                ApplyerType = ActorModelCoeficientsApplpayerType.Multyply,
                coeficient = 0f,
                CoeficientType = ActorModelCoeficientsType.AttackDistance,
                EffectDurationInSeconds = -1
            });
        }

        AddEffectsToAll(noAttackEffects);
    }

    /// <summary>
    /// Works only after StopAttacks has built the effect list; otherwise it logs an error and does
    /// nothing.
    /// </summary>
    public void RestoreAttacks()
    {
        if (noAttackEffects == null)
        {
            Debug.LogError("tutorial has no noAttackEffects");
            return;
        }

        RemoveEffectsToAll(noAttackEffects);
    }

    public void StopSnakeMovements()
    {
        moveCoef = 0f;
    }

    public void RestoreSnakeMovements()
    {
        moveCoef = 1f;
    }

    /// <summary>
    /// With moveCoef 0, every movement subscriber gets a delta of 0, while effects, timers and the
    /// second tick in Update still use real time.
    /// </summary>
    protected override void SendUpdateCallForMovements(float deltaTime)
    {
        base.SendUpdateCallForMovements(deltaTime * moveCoef);
    }

    /// <summary>
    /// Skips the bounds check, ignore lists and loot draw, and always returns true, so
    /// SpawnGrantedLootInRadius places exactly the granted number of containers.
    /// </summary>
    public override bool SpawnLootAtLocalPosition(float _x, float _y, List<string> _ignoreList = null)
    {
        var containerInstance = Instantiate(containerTutorial, actorsHolder);
        var containerTransform = containerInstance.GetComponent<Transform>();
        containerTransform.position = new Vector3(_x, _y);
        return true;
    }

    /// <summary>
    /// The model uses Player attack and damage groups and is added to the attackable list after
    /// SetModel.
    /// </summary>
    public void SpawnFirstEnemy()
    {
        var actor = Instantiate(ResourcesManager.GetActor(), enemyPos1.position, INITIAL_ROTATION,
                                ActorsHolder);

        firstEnemy = actor.GetComponent<BaseActor>();
        firstEnemy.SetModel(new ActorModel()
        {
            AttackNameId = -1,
            MaxHealth = 1,
            Damage = 0,
            AttackDistance = 0,

            BodyAtlasId = "atl_banker_bodyM",
            HeadAtlasId = "atl_banker_headM",

            BodyAtlasPaletteSwapId = string.Empty,
            HeadAtlasPaletteSwapId = string.Empty,
            groupDamageId = AttackGroupId.Player,
            groupAttackId = AttackGroupId.Player

        });

        firstEnemy.AddToAttackableList();
    }

    /// <summary>
    /// Unlike the first enemy, this one sets CurrentHealth, an attack id, an attack angle and a
    /// damage value directly.
    /// </summary>
    public void SpawnSecondEnemy()
    {
        var actor = Instantiate(ResourcesManager.GetActor(), enemyPos2.position, INITIAL_ROTATION,
                                ActorsHolder);

        secondEnemy = actor.GetComponent<BaseActor>();
        secondEnemy.SetModel(new ActorModel()
        {
            AttackNameId = 1,
            CurrentHealth = 1,
            MaxHealth = 1,
            Damage = -10000,
            AttackDistance = 0,
            AttackAngle = 180,

            BodyAtlasId = "atl_banker_bodyM",
            HeadAtlasId = "atl_banker_headM",

            BodyAtlasPaletteSwapId = string.Empty,
            HeadAtlasPaletteSwapId = string.Empty,
            groupDamageId = AttackGroupId.Player,
            groupAttackId = AttackGroupId.Player
        });

        secondEnemy.AddToAttackableList();
    }

    /// <summary>
    /// Takes a portal from the pool and places it at the scene's portalPos instead of a spawn zone.
    /// </summary>
    public void SpawnPortal()
    {
        GameObject portalInstace = GameManager.Instance.GamePool.GetPullable("FinishPortalActor");
        var portalTransform = portalInstace.GetComponent<Transform>();
        portalTransform.position = portalPos.position;
    }

    /// <summary>
    /// Every damagable group gets 1 health, against 150 in the base mode.
    /// </summary>
    public override float GetHealthBasedOnDamagableGroup(SpriteDamagableGroup _group)
    {
        return 1;
    }
}
