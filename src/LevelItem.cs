using TMPro;
using UnityEngine;

/// <summary>
/// Level badge of a character card.
/// </summary>
public class LevelItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI levelText;

    private int level;

    public int Level
    {
        get { return level; }
        set
        {
            level = value;
            levelText.text = level.ToString();
        }
    }
}
