/*
 * Counts a used power-up and fires two pooled UBER_ATTACK missiles near the main snake's head. The
 * first comes from above moving down, and a second later another comes from the left moving right.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UberPowerUpActor : ImageLootFieldComponent
{
    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;
        // Started on GameManager, so the one-second wait runs on that object rather than on this
        // loot.
        GameManager.Instance.StartCoroutine(ESpawnUber());
    }

    IEnumerator ESpawnUber()
    {
        int offsetValue = 50;
        // Integer Random.Range excludes the max, so the offsets run from -50 to 49.
        int xOffset = Random.Range(-offsetValue, offsetValue);
        int yOffset = Random.Range(-offsetValue, offsetValue);

        Transform actorsHolder = GameManager.Instance.GameMode.ActorsHolder;
        GameObject missileGO = GameManager.Instance.GamePool.GetPullable("UBER_ATTACK", actorsHolder, "UBER_ATTACK");
        missileGO.transform.localPosition = GameManager.Instance.GameMode.MainSnake.HeadActor.CurrentPosition + new Vector2(xOffset, Screen.height * 0.5f);
        UberlineMissle missile = missileGO.GetComponent<UberlineMissle>();
        missile.Setup(new Vector2(0, -1), 2f, Screen.height/2);
        missile.SetAttackType(true);

        yield return new WaitForSeconds(1f);

        missileGO = GameManager.Instance.GamePool.GetPullable("UBER_ATTACK", actorsHolder, "UBER_ATTACK");
        missileGO.transform.localPosition = GameManager.Instance.GameMode.MainSnake.HeadActor.CurrentPosition + new Vector2(Screen.width * -0.5f, yOffset);
        missile = missileGO.GetComponent<UberlineMissle>();
        missile.Setup(new Vector2(1, 0), 2f, Screen.width/2);
        missile.SetAttackType(false);
    }
}
