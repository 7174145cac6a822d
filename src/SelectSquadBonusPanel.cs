/*
 * Lists the matching squad bonuses in a vertical snap scroller and returns the one the player
 * picks. Init fills the list, hooks each element's selection, and splits the count into pages of
 * ITEM_PER_PAGE. A selection closes the panel, which plays the click sound, and then passes the
 * chosen model to the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectSquadBonusPanel : BasePanel
{
    const int ITEM_PER_PAGE = 3;
    [SerializeField] ScrollRectExtentionSquadBonusMatchModel scrollRectExtention;
    [SerializeField] VerticalScrollSnap verticalScrollSnap;
    List<SquadBonusMatchModel> matchedSquadBonus;
    Callbacks.SquadBonusMatchModelCallback squadBonusMatchModelCallback;

    public SquadBonusMatcElement GetFirstBonus => scrollRectExtention.UIElementList[0];

    public void Init(List<SquadBonusMatchModel> _matchedSquadBonus, Callbacks.SquadBonusMatchModelCallback _squadBonusMatchModelCallback)
    {
        matchedSquadBonus = _matchedSquadBonus;
        squadBonusMatchModelCallback = _squadBonusMatchModelCallback;
        scrollRectExtention.SetupListOfModels(matchedSquadBonus);

        var elemList = scrollRectExtention.UIElementList;

        for (int i = 0; i < elemList.Count; i++)
        {
            SquadBonusMatcElement model = elemList[i];
            model.InitElement(OnSquadBonusMatchSelected);
        }

        // Partial pages round up: for example, 7 bonuses give 7 / 3 = 2.33, which becomes 3 pages.
        var pages = Mathf.CeilToInt(matchedSquadBonus.Count/(float)ITEM_PER_PAGE);

        verticalScrollSnap.Init(pages);
    }

    public override void Close()
    {
        base.Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    void OnSquadBonusMatchSelected(SquadBonusMatchModel _squadBonusMatchModel)
    {
        // Closing first means the click sound plays and the panel is gone before the callback
        // runs.
        Close();
        if(squadBonusMatchModelCallback != null)
        {
            squadBonusMatchModelCallback(_squadBonusMatchModel);
        }
    }
}
