/*
 * Shows or hides an object by setting the animator's IsShown flag, then calls back once layer 0
 * has reached the matching idle state.
 */
using System;
using System.Collections;
using DG.Tweening;
using Scripts.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Rewards
{
    public class ShowHideAnimator : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        private void Awake()
        {
        }

        public void Show(Action onComplete)
        {
            animator.SetBool("IsShown", true);
            StartCoroutine(WaitingAnimationomplete("ShownIdle", onComplete));
        }

        public void Hide(Action onComplete)
        {
            animator.SetBool("IsShown", false);
            StartCoroutine(WaitingAnimationomplete("HidenIdle", onComplete));
        }

        private IEnumerator WaitingAnimationomplete(string animationName, Action onComplete)
        {
            // Polling starts two frames later, and if the named state is never reached, the
            // callback never runs.
            yield return null;
            yield return null;

            while (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
            {
                yield return null;
            }

            onComplete.SafeInvoke();
        }
    }
}
