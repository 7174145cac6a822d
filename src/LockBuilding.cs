/*
 * Click handler for a locked building overlay: looks up the building's required player level,
 * inserts it into the localized message and shows it as floating text.
 */
using UnityEngine;

public class LockBuilding : MonoBehaviour
{
    [SerializeField]
    private BuildingID buildingID;
    [SerializeField]
    private MovableManager movableManager;

    public void OnClick()
    {
        int requiredLevel = SettingsProvider.Instance.LevelRestrictions.GetLocationRequiredLevel(buildingID);
        string resultMessage = string.Format(LocalizationProvider.GetString(StringKey.LOCATION_REQUIRED_LEVEL), requiredLevel);

        movableManager.ShowNewMovableText(resultMessage);
    }
}
