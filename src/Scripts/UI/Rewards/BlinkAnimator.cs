/*
 * Plays the Blink state on the serialized Animator whenever Blink is called.
 */
using UnityEngine;

namespace Scripts.UI.Rewards
{
    public class BlinkAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        private void Awake()
        {
        }

        public void Blink()
        {
            this.animator.Play("Blink");
        }
    }
}
