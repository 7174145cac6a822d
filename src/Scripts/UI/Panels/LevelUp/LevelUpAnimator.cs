/*
 * Drives the level-up Animator's "isShown" flag and calls back once the layer-0 state reaches the
 * matching idle state: "LU_idle_show" after Show or "LU_idle_hide" after Hide.
 */
using System;
using System.Collections;
using Scripts.Extensions;
using UnityEngine;

namespace Scripts.UI.Panels.LevelUp
{
    public class LevelUpAnimator : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        private void Awake()
        {
        }

        public void Show(Action onComplete)
        {
            animator.SetBool("isShown", true);
            StartCoroutine(WaitingAnimationomplete("LU_idle_show", onComplete));
        }

        public void Hide(Action onComplete)
        {
            animator.SetBool("isShown", false);
            StartCoroutine(WaitingAnimationomplete("LU_idle_hide", onComplete));
        }

        private IEnumerator WaitingAnimationomplete(string animationName, Action onComplete)
        {
            // Two frames pass before checking, so the check does not run in the same frame the
            // flag was set.
            yield return null;
            yield return null;
            // Polls once per frame. If the state is never reached, the callback never runs; it
            // also never runs if the coroutine stops because the object was deactivated.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
            {
                yield return null;
            }

            onComplete.SafeInvoke();
        }
    }
}
