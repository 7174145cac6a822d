/*
 * Cooldown state of one job slot in EndCoolDownTime: 0 means free, a positive value is the server
 * time the cooldown ends, and a negative value marks a slot that needs an ad.
 */
using System;

namespace Scripts.Models.Player.Jobs
{
    [Serializable]
    public class AvailableJobSlotModel
    {
        public int Index;
        public long EndCoolDownTime;

        /// <summary>
        /// For example, cooldown 60 at serverTime 1000 stores 1060, so WaitingCoolDown is true
        /// until time 1060.
        /// </summary>
        public void SetCoolDownTime(int cooldown, long serverTime)
        {
            if(cooldown < 0)
            {
                EndCoolDownTime = cooldown;
            }
            else if(cooldown > 0)
            {
               EndCoolDownTime = serverTime + cooldown;
            }
            else
            {
                EndCoolDownTime = 0;
            }
        }

        public void ResetUse()
        {
            EndCoolDownTime = 0;
        }

        public bool NeedWatchAd()
        {
            return EndCoolDownTime < 0;
        }

        public bool WaitingCoolDown(long currentTime)
        {
           return EndCoolDownTime > currentTime;
        }
    }
}
