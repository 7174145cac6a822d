/*
 * Groups reward effect images into left, center and right slots so a caller can tint all of one
 * slot's images with a single colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardsFxView : MonoBehaviour
{
    [SerializeField] private Image[] revardsFXLeft;
    [SerializeField] private Image[] revardsFXCenter;
    [SerializeField] private Image[] revardsFXRight;

    private readonly Image[][] rawardsFXs = new Image[3][];

    /// <summary>
    /// Must run before SetColor, which reads the slot arrays filled here; valid indexes are 0 to 2.
    /// </summary>
    public void Initialize()
    {
        rawardsFXs[0] = revardsFXLeft;
        rawardsFXs[1] = revardsFXCenter;
        rawardsFXs[2] = revardsFXRight;
    }

    public void SetColor(int index, Color color)
    {
        var images = rawardsFXs[index];
        foreach (var img in images)
        {
            img.color = color;
        }
    }
}
