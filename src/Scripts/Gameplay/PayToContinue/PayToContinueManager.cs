using Scripts.Core.Types;
using Scripts.Services.PopUp;

namespace Scripts.Gameplay.PayToContinue
{
    /// <summary>
    /// Prices and sells the revive of a dead squad; each bought revive raises the next price. Built
    /// without a roll it is disabled and the round ends at once.
    /// </summary>
    public class PayToContinueManager
    {
        private readonly string lootName;
        private readonly string difficultyName;
        private int tryCount;

        public bool Disabled { get; private set; }

        public PayToContinueManager()
        {
            Disabled = true;
        }

        public PayToContinueManager(string _lootName, string _difficultyName)
        {
            lootName = _lootName;
            difficultyName = _difficultyName;
        }

        public Cash GetPrice()
        {
            return Singleton<SettingsProvider>.Instance.PayToContinue.GetPriceForLootDifficulty(lootName, difficultyName, tryCount);
        }

        /// <summary>
        /// Without enough cash the not-enough-cash popup is shown and nothing is called.
        /// </summary>
        public void ProcessBuyRevive(Callbacks.EmptyCallback _onSuccess)
        {
            PopUpService.CanUseCash(GetPrice(), (cash) =>
            {
                Singleton<global::PlayerData>.Instance.DataModel.RemoveCash(cash);
                InventoryManager.SaveAll();
                tryCount++;
                _onSuccess();
            });
        }
    }
}
