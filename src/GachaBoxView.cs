/*
 * Drives one parcel box's animator for shaking and opening stages. It raises EndAnimationEvent
 * once, when animator layer 0 reaches the StartStage2 state, and the opening panel uses that event
 * to reveal the second stage.
 */
using Scripts.Extensions;
using UnityEngine;

public class GachaBoxView : MonoBehaviour
{
    [SerializeField] private Animator parcelAnimator;
    [SerializeField] private RewardsFxView rewardsFxView;
    [SerializeField] private AudioClip audioClip;

    private const string ANIMATOR_KEY_SHAKE = "StartShake";
    private const string ANIMATOR_KEY_STATE = "State";

    public event System.Action EndAnimationEvent; 

    public RewardsFxView RewardsFx => this.rewardsFxView;
    public AudioClip AudioClip => this.audioClip;

    private AnimatorStateInfo stateInfo;
    private bool isAnimationEnded;

    public void ShakeParcel()
    {
        this.parcelAnimator.SetTrigger(ANIMATOR_KEY_SHAKE);
    }

    public void SetParcelState(ParcelOpenState stateIndex)
    {
        this.parcelAnimator.SetInteger(ANIMATOR_KEY_STATE, (int)stateIndex);
    }

    private void FixedUpdate()
    {
        // This polls every physics step. isAnimationEnded is never reset, so the event fires at
        // most once per box instance.
        stateInfo = this.parcelAnimator.GetCurrentAnimatorStateInfo(0);
      if(stateInfo.IsName("StartStage2") && !isAnimationEnded)
        {
            isAnimationEnded = true;
            this.EndAnimationEvent.SafeInvoke();
        }
    }
}
