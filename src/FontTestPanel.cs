/*
 * Applies the slider's value as the font size of every listed TextMeshPro text whenever
 * OnChangeSliderValue is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FontTestPanel : BasePanel
{
    [SerializeField]
    private System.Collections.Generic.List<TextMeshProUGUI> fontList;

    [SerializeField]
    private Slider slider;

    public void OnChangeSliderValue()
    {
        float newValue = slider.value;

        foreach (TextMeshProUGUI text in fontList)
        {
            text.fontSize = newValue;
        }
    }
}
