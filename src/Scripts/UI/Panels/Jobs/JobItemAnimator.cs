/*
 * Plays the job card's claim and appear animations. The claim animation also starts a coroutine
 * that invokes a callback once the animator's base layer has left the claim state.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Scripts.UI.Panels.Jobs
{

    using Scripts.Extensions;

    public class JobItemAnimator : MonoBehaviour
    {
        [SerializeField] Animator animator;

        private const string CLAIM_ANIMATION = "JobView_Claim";
        private const string APPEAR_ANIMATION = "JobView_Appear";

        protected void Awake()
        {
        }

        public void PlayClaimAnimation(System.Action onComplete)
        {
            animator.Play(CLAIM_ANIMATION);
            StartCoroutine(WaitCompleteAnimationCoroutine(CLAIM_ANIMATION, onComplete));
        }

        public void PlayAppearAnimation()
        {
            animator.Play(APPEAR_ANIMATION);
        }

        private IEnumerator WaitCompleteAnimationCoroutine(string animationName, System.Action onComplete)
        {
            // Two frames pass before checking, so the animator has entered the newly played state.
            // Checking at once could see the old state and finish early.
            yield return null;
            yield return null;

            while (animator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
            {
                yield return null;
            }

            onComplete.SafeInvoke();
        }
    }
}
