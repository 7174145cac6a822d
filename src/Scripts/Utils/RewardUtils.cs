using System.Collections.Generic;
using Scripts.Models.Settings.RewardModel;

namespace Scripts.Utils
{
    /// <summary>
    /// Icons and kinds of rewards from the settings (RewardModel) and from drop tables (DropTableModel).
    /// </summary>
    public static class RewardUtils
    {
        private const string LOCKED_SUFFIX = "Locked";

        /// <summary>
        /// A container or parcel shows the sprite of its parcel type, found by container id.
        /// </summary>
        public static string GetRewardSpriteName(RewardModel reward)
        {
            RewardItemType type = GetRewardItemType(reward);
            return type == RewardItemType.Parcels ? GetParcelSpriteName(reward.Subtype) : GetSpriteName(type);
        }

        /// <summary>
        /// A reward that was not won shows the locked variant of its sprite.
        /// </summary>
        public static string GetRewardSpriteName(DropTableModel reward, bool failed)
        {
            RewardItemType type = GetRewardItemType(reward);
            string name = type == RewardItemType.Parcels ? GetParcelSpriteName(reward.Value) : GetSpriteName(type);
            return failed ? name + LOCKED_SUFFIX : name;
        }

        public static RewardItemType GetRewardItemType(RewardModel reward)
        {
            return reward.Type == "Cash" ? GetItemType(reward.Subtype) : GetItemType(reward.Type);
        }

        public static RewardItemType GetRewardItemType(DropTableModel reward)
        {
            return GetItemType(reward.Type);
        }

        /// <summary>
        /// Only the rewards of the rounds won, which come first, are given.
        /// </summary>
        public static AwardModel ConvertToAward(List<DropTableModel> rewards, int roundsWin)
        {
            AwardModel award = new AwardModel();
            for (int i = 0; i < rewards.Count && i < roundsWin; i++)
            {
                award.AddDropModel(rewards[i]);
            }
            return award;
        }

        private static RewardItemType GetItemType(string type)
        {
            switch (type)
            {
                case "Gems":
                    return RewardItemType.Gems;
                case "Container":
                case "Parcel":
                    return RewardItemType.Parcels;
                case "Ticket":
                    return RewardItemType.Tickets;
                case "XP":
                    return RewardItemType.Xp;
                default:
                    return RewardItemType.Coins;
            }
        }

        private static string GetSpriteName(RewardItemType type)
        {
            switch (type)
            {
                case RewardItemType.Gems:
                    return "Gems";
                case RewardItemType.Tickets:
                    return "Ticket";
                case RewardItemType.Xp:
                    return "Xp";
                default:
                    return "Coins";
            }
        }

        private static string GetParcelSpriteName(string containerId)
        {
            return ParcelsUtils.GetParcelSprite(SettingsProvider.Instance.ParcelsConfig.GetConfig(containerId).ParcelType);
        }
    }
}
