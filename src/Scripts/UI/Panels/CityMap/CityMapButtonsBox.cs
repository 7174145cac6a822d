/*
 * On each enable, shows the jobs button only if the player has completed jobs; while enabled, it
 * forces an immediate layout rebuild of this box after every orientation change.
 */
using Scripts.Core.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Panels.CityMap
{
    using PlayerData = global::PlayerData;
    /// <summary>
    /// Update  all related building buttons already it has been opened
    /// </summary>
    public class CityMapButtonsBox : MonoBehaviour
    {
        [SerializeField]
        private Button jobsButton;

        private RectTransform rectTransform;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        private void OnEnable()
        {
            jobsButton.gameObject.SetActive(Singleton<PlayerData>.Instance.DataModel.Jobs.HasCompletedJobs());
            // The subscription lasts only while the box is enabled; OnDisable removes it, so a
            // disabled box is not rebuilt.
            UIRoot.OnPostChangeOrientation += OnChangeOrientation;
        }

        private void OnDisable()
        {
            UIRoot.OnPostChangeOrientation -= OnChangeOrientation;
        }

        private void OnChangeOrientation(Orientation orientation)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }
    }
}
