/*
 * On each enable, shows the active building when the player has completed jobs and the idle
 * building otherwise, so exactly one of the two is active; the state is not rechecked until the
 * next enable.
 */
using Scripts.Core.Types;
using UnityEngine;

namespace Scripts.UI.Panels.CityMap
{
    using PlayerData = global::PlayerData;
    /// <summary>
    /// switch JobsBuilding view (GO) according to jobs state 
    /// </summary>
    public class JobsBuildingView : MonoBehaviour
    {
        [SerializeField]
        private GameObject activeBuilding;
        [SerializeField]
        private GameObject idleBuilding;

        private void Awake()
        {
        }

        private void OnEnable()
        {
            var hasCompletedJobs = Singleton<PlayerData>.Instance.DataModel.Jobs.HasCompletedJobs();
            activeBuilding.gameObject.SetActive(hasCompletedJobs);
            idleBuilding.gameObject.SetActive(!hasCompletedJobs);
        }
    }
}
