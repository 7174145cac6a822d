/*
 * Mirrors the parcel opening state onto the foreground animator's State integer and swaps the
 * foreground sprite to match screen orientation; ParcelOpenPanel forwards both calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParcelOpenForeground : MonoBehaviour
{
    private const string ANIMATOR_KEY_STATE = "State";

    [SerializeField] private Animator parcelForegroundAnimator;
    [SerializeField] private Sprite foregroundSpriteHorizontal;
    [SerializeField] private Sprite foregroundSpriteVertical;
    [SerializeField] private Image foregroundImage;

    public void SetParcelForegroundState(ParcelOpenState stateIndex)
    {
        this.parcelForegroundAnimator.SetInteger(ANIMATOR_KEY_STATE, (int)stateIndex);
    }

    public void ChangeOrientation(Orientation orientation)
    {
        // Any orientation other than Horizontal uses the vertical sprite.
        this.foregroundImage.sprite = orientation == Orientation.Horizontal ? this.foregroundSpriteHorizontal : this.foregroundSpriteVertical;
    }
}
