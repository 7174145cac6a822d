/*
 * Serializable per-building entry pairing a building ID and lockable flag with an optional build
 * animation and a lock overlay; SetLockBuilding passes the state to the animation when present and
 * toggles the overlay.
 */
using UnityEngine;

[System.Serializable]
public class MapBuilding
{
    [SerializeField]
    private BuildingID buildingID;
    [SerializeField]
    private BuildAnimation buildAnimation;
    [SerializeField]
    private bool canBeLocked;
    [SerializeField]
    private LockBuilding lockBuilding;

    public bool CanBeLocked
    {
        get { return canBeLocked; }
    }

    public BuildingID BuildingID
    {
        get { return buildingID; }
    }

    public void SetLockBuilding(bool state)
    {
        if (buildAnimation != null)
        {
            buildAnimation.LockBuilding(state);
        }

        lockBuilding.gameObject.SetActive(state);
    }
}
