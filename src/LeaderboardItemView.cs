/*
 * Renders one row of a leaderboard list from a LeaderboardItemModel: rank text and medal sprite,
 * player name, score, and whether the row is highlighted as the current player or drawn with a
 * separator line. A scroll list reuses rows by calling InvalidateModel with a new model and
 * position, which places the row, activates it and redraws it. Hide parks the row far off-screen
 * rather than deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardItemView : MonoBehaviour, IScrollRectElementModel<LeaderboardItemModel>
{
    /// <summary>
    /// Hide multiplies this by Width and Height: x = -500 * 3000 = -1,500,000 and y = -50 * 3000 =
    /// -150,000.
    /// </summary>
    private const float HideOffset = 3000;

    [SerializeField] private Sprite firstPlaceSprite;
    [SerializeField] private Sprite secondPlaceSprite;
    [SerializeField] private Sprite thirdPlaceSprite;
    [SerializeField] private Sprite otherPlaceSprite;

    [SerializeField] private RectTransform cachedRectTransform;
    [SerializeField] private Image placeImage;
    [SerializeField] private Image playerImage;
    [SerializeField] private Image lineImage;
    [SerializeField] private TextMeshProUGUI placeText;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI scoreText;

    /// <summary>
    /// Set only by InvalidateModel; while it is null UpdateUI leaves every widget as it was.
    /// </summary>
    private LeaderboardItemModel leaderboardItemModel;
    /// <summary>
    /// Reused for every position write; z is never changed and stays 0.
    /// </summary>
    private Vector3 cachedPosition = new Vector3(0, 0, 0);

    /// <summary>
    /// Constant row size; Hide also uses it to scale the off-screen offset.
    /// </summary>
    public float Height
    {
        get
        {
            return 50;
        }
    }

    public float Width
    {
        get
        {
            return 500;
        }
    }

    public GameObject GameObject
    {
        get
        {
            return gameObject;
        }
    }

    public LeaderboardItemModel GetModel
    {
        get
        {
            return leaderboardItemModel;
        }
    }

    /// <summary>
    /// The row stays active and keeps its model; only InvalidateModel moves it back into view.
    /// </summary>
    public void Hide()
    {
        cachedPosition.x = -Width * HideOffset;
        cachedPosition.y = -Height * HideOffset;
        cachedRectTransform.localPosition = cachedPosition;
    }

    /// <summary>
    /// Order matters: the model is stored first because UpdateUI reads the field, not the argument.
    /// </summary>
    public void InvalidateModel(LeaderboardItemModel _newModel, float _newXPosition, float _newYPosition)
    {
        leaderboardItemModel = _newModel;

        cachedPosition.x = _newXPosition;
        cachedPosition.y = _newYPosition;
        cachedRectTransform.localPosition = cachedPosition;
        // Scale is reset to one each time the row is reused.
        cachedRectTransform.localScale = Vector3.one;
        gameObject.SetActive(true);

        UpdateUI();
    }

    private void UpdateUI()
    {
        if (leaderboardItemModel != null)
        {
            SetupPlaceImage();
            placeText.text = string.Format("{0}.", leaderboardItemModel.Position);
            // Null or empty names show the literal "Unknown".
            nameText.text = string.IsNullOrEmpty(leaderboardItemModel.Name) ? "Unknown" : leaderboardItemModel.Name;
            scoreText.text = leaderboardItemModel.Score.ToString();
            // The current player's row gets the player marker and green name, and its separator
            // line is always hidden whatever ShowLine says.
            if (leaderboardItemModel.IsCurrentPlayer)
            {
                playerImage.enabled = true;
                lineImage.enabled = false;
                nameText.color = Color.green;
            }
            else
            {
                nameText.color = Color.white;
                playerImage.enabled = false;
                lineImage.enabled = leaderboardItemModel.ShowLine;
            }            
        }
    }

    /// <summary>
    /// Positions 1, 2 and 3 get their own sprites; any other value, including 0 or negative, gets
    /// otherPlaceSprite. Nothing is set when placeImage is unassigned.
    /// </summary>
    private void SetupPlaceImage()
    {
        if(placeImage != null)
        {
            if (leaderboardItemModel.Position == 1)
            {
                placeImage.sprite = firstPlaceSprite;
            }
            else if(leaderboardItemModel.Position == 2)
            {
                placeImage.sprite = secondPlaceSprite;
            }
            else if(leaderboardItemModel.Position == 3)
            {
                placeImage.sprite = thirdPlaceSprite;
            }
            else
            {
                placeImage.sprite = otherPlaceSprite;
            }
        }
    }

}
