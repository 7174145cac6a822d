/*
 * Prepares one reward drop for display as a fly item: it gets a sprite name from RewardUtils,
 * loads the static and animated icons and the item type, computes an amount, and blocks the view
 * when the drop was failed.
 */
using System;
using Scripts.Core.Types;
using Scripts.UI.Rewards.Fly;
using Scripts.Utils;
using UnityEngine;

namespace Scripts.UI.Panels.EsportReward
{
    public class EsportRewardBoxItem : MonoBehaviour
    {
        [SerializeField]
        private FlyItemView flyItemView;

        public FlyItemView FlyItem => flyItemView;

        private void Awake()
        {
            
        }

        public void Initialize(DropTableModel model, bool failed)
        {
            var spriteName = RewardUtils.GetRewardSpriteName(model, failed);
            Sprite icon = ResourcesManager.GetRewardSprite(spriteName);
            Sprite iconAnimated = ResourcesManager.GetAnimatedRewardSprite(spriteName);
            var itemType = RewardUtils.GetRewardItemType(model);
            flyItemView.Initialize(icon, iconAnimated, itemType, GetModelAmout(model));
            flyItemView.SetBlock(failed);
        }

        /// <summary>
        /// Ticket, Parcel and Container use model.Amount, while Gems, Coins and XP parse Value as
        /// an integer, so "82" gives 82 and an unparseable value gives 0. Any other type gives 0.
        /// </summary>
        private int GetModelAmout(DropTableModel model)
        {
            switch (model.Type)
            {
                case "Ticket":
                case "Parcel":
                case "Container":
                    return model.Amount;
                case "Gems":
                case "Coins":
                case "XP":
                    int value = 0;
                    Int32.TryParse(model.Value, out value); 
                    return value;
                default:
                    return 0;
            }
        }
    }
}
