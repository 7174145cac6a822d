/*
 * Shows the second opening stage. Activate enables this object and, after one frame, reveals each
 * reward item in list order half a second apart; Deactivate hides the object and every item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaStage2 : MonoBehaviour
{
    private const float INTERVAL_VIEW_ITEM = 0.5f;

    [SerializeField] private RewardsFxView rewardsFxView;
    [SerializeField] private List<GachaRewardItem> gachaRewardItem;

    public RewardsFxView RewardsFx => this.rewardsFxView;

    public void Deactivate()
    {
        // Deactivating the GameObject also stops coroutines running on this behaviour, so an
        // unfinished reveal from Activate halts here.
        this.gameObject.SetActive(false);
        int rewardCount = 0;
        while (rewardCount < gachaRewardItem.Count)
        {
            gachaRewardItem[rewardCount].gameObject.SetActive(false);
            rewardCount++;
        }
        this.StopCoroutine(this.ActivateCoroutine());
    }

    public void Activate()
    {
        this.gameObject.SetActive(true);
        StartCoroutine(this.ActivateCoroutine());
    }

    private IEnumerator ActivateCoroutine()
    {
        yield return 0;

        int rewardCount = 0;
        while (rewardCount < gachaRewardItem.Count)
        {
            gachaRewardItem[rewardCount].gameObject.SetActive(true);
            rewardCount++;
            yield return new WaitForSeconds(INTERVAL_VIEW_ITEM);
        }
    }

    /// <summary>
    /// index selects a slot in gachaRewardItem and must be below that list's count.
    /// </summary>
    public void InitRewardItem(int index, ParcelOpenedModel parcelOpenedModel)
    {
        this.gachaRewardItem[index].Init(parcelOpenedModel);
    }
}
