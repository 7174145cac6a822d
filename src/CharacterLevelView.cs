/*
 * Shows a level number and a duplicates slider with its label. At level 4 or above the slider is
 * forced full and the label shows the localized max-upgrade text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CharacterLevelView : MonoBehaviour
{
     [SerializeField] private TextMeshProUGUI levelText;
     [SerializeField] private Slider dublicatesSlider;
     [SerializeField] private TextMeshProUGUI dublicatesText;
    
    int level;
    int needDublicates;
    int currentDublicates;


    /// <summary>
    /// Set Level before NeedDublicates and CurrentDublicates, because both of those setters and the
    /// label read the stored level.
    /// </summary>
    public int Level
    {
        get { return level; }
        set 
        { 
            level = value;
            levelText.text = level.ToString();
        }
    }

    public int NeedDublicates
    {
        set
        { 
            needDublicates = value;

            if (level >= 4)
            {
                dublicatesSlider.maxValue = needDublicates;
                dublicatesSlider.value = currentDublicates = needDublicates;
            }

            dublicatesSlider.maxValue = needDublicates;
            RefreshDublicatesText();
        }
    }

    public int CurrentDublicates
    {
        set
        { 
            currentDublicates = value;
            if (level >= 4)
            {
                currentDublicates = needDublicates;
            }
            dublicatesSlider.value = currentDublicates;
            RefreshDublicatesText();
        }
    }

    /// <summary>
    /// Below level 4 it prints current/needed, for example 3/10. From level 4 on, current is
    /// already pinned to needed and only the max text is shown.
    /// </summary>
    private void RefreshDublicatesText()
    {
        if (level < 4)
          dublicatesText.text = string.Format("{0}/{1}", currentDublicates, needDublicates);
        else 
          dublicatesText.text = LocalizationProvider.GetString(StringKey.LEVEL_UPGRADE_MAX);
    }
}
