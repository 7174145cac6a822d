/*
 * Shows an animated loading label whose trailing dots cycle from none to three. ShowLoading
 * activates the label and starts a looping coroutine, and HideLoading stops every coroutine on
 * this component and hides the label. The localized text and the frame delay are built once, by
 * whichever of Awake or ShowLoading runs first.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class AnimationLoadingText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI loadText;

    [Range(0.1f, 3f)]
    [SerializeField]
    private float frameTime = 0.3f;

    private string[] loadingArray;
    private WaitForSeconds waitForSeconds;

    /// <summary>
    /// Guards Init so the frames and the delay are built only once; frameTime and the localized
    /// text are read only at that moment.
    /// </summary>
    private bool init = false;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (!init)
        {
            init = true;
            waitForSeconds = new WaitForSeconds(frameTime);
            var loadingString = LocalizationProvider.GetString(StringKey.LOADING);
            loadingArray = new string[4]
            {
             string.Format("{0}", loadingString),
             string.Format("{0}.", loadingString),
             string.Format("{0}..", loadingString),
             string.Format("{0}...", loadingString)
            };
        }
    }

    public void ShowLoading()
    {
        Init();
        loadText.gameObject.SetActive(true);
        StartCoroutine(LoadTextAnimation());
    }

    public void HideLoading()
    {
        StopAllCoroutines();
        loadText.gameObject.SetActive(false);
    }

    private IEnumerator LoadTextAnimation()
    {
        var index = 0;
        while (true)
        {
            if (loadText != null)
            {
                // Frames go 0, 1, 2, 3 and then wrap to 0, so with frameTime 0.3 one full cycle
                // takes 1.2 seconds.
                loadText.text = loadingArray[index];
            }
            index++;
            if (index >= loadingArray.Length)
            {
                index = 0;
            }
            yield return waitForSeconds;
        }
    }
}
