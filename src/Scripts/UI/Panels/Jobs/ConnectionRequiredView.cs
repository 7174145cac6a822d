/*
 * Notice that the jobs panel needs a connection. Its text is re-read from localization each time
 * it is enabled, and its visibility is driven by the animator's isActive flag.
 */
using UnityEngine;


namespace Scripts.UI.Panels.Jobs
{
    using TMPro;

    public class ConnectionRequiredView : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private TextMeshProUGUI informationText;

        void Awake()
        {
        }


        private void OnEnable()
        {
            informationText.text = LocalizationProvider.GetString(StringKey.JOBS_CONNECTION_REQUIRED);
        }

        public void ShowVisible(bool value)
        {
            animator.SetBool("isActive", value);
        }
    }
}
