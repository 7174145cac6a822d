/*
 * Profile header for a character collection. Init stores the collection and the click callback and
 * draws the header, and clicks are forwarded to that callback.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class YoutuberProfileSubPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private UnityEngine.UI.RawImage photoImage;
    [SerializeField]
    private Texture2D defaultPhoto;

    private Callbacks.EmptyCallback onProfileClicked;
    private CharacterCollectionModel characterCollectionModel;

    public void Init(CharacterCollectionModel _characterCollectionModel, Callbacks.EmptyCallback _onProfileClicked)
    {
        onProfileClicked = _onProfileClicked;
        characterCollectionModel = _characterCollectionModel;

        UpdateUI();
    }

    public void OnProfileClick()
    {
        if (onProfileClicked != null)
        {
            onProfileClicked.Invoke();
        }
    }

    public void UpdateUI()
    {
        // A null collection leaves the panel as it is. Only Tubers collections are shown, with the
        // localized name and the collection's texture, or defaultPhoto when it has none. Any other
        // type hides the panel and drops the callback, so clicks do nothing.
        if (characterCollectionModel != null)
        {
            if (characterCollectionModel.Type == CharacterCollectionType.Tubers)
            {
                gameObject.SetActive(true);
                nameText.text = LocalizationProvider.GetString(characterCollectionModel.Name);

                Texture2D tex = characterCollectionModel.LocalTexture;
                photoImage.texture = (tex != null) ? tex : defaultPhoto;
            }
            else
            {
                gameObject.SetActive(false);
                onProfileClicked = null;
            }
        }
    }
}
