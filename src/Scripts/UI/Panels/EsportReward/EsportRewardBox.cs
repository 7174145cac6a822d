/*
 * Spawns one reward entry per drop under this object from a hidden template. Entries that were
 * earned are registered with the fly-items container; failed ones are only displayed.
 */
using Scripts.Core.Types;
using Scripts.UI.Rewards.Fly;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scripts.UI.Panels.EsportReward
{
    public class EsportRewardBox : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private FlyItemsTypedContainerView flyItemsContainer;

        private void Awake()
        {
            // Hides the template so only the activated clones appear.
            prefab.SetActive(false);
        }

        public void Create(DropTableModel model, bool failed)
        {
            // Null drops are skipped, which covers rounds where EsportRewardItem has no XP reward.
            if(model == null) { return; }
            var instance = Instantiate(prefab, transform, false);
            instance.SetActive(true);
            var itemComp = instance.GetComponent<EsportRewardBoxItem>();
            itemComp.Initialize(model, failed);
            if (!failed)
            {
                flyItemsContainer.AddItem(itemComp.FlyItem);
            }
        }
    }  
}
