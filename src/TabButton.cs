using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One button of a BaseTabBar. A click goes through the bar, which selects the button and asks
/// it to open its tab (onTabActivated, set up in the prefab).
/// </summary>
public class TabButton : MonoBehaviour
{
    [SerializeField]
    private BaseTabBar tabBar;

    [SerializeField]
    private Button button;

    [SerializeField]
    private GameObject selectedImage;

    [SerializeField]
    private GameObject lockImage;

    [SerializeField]
    private UnityEvent onTabActivated = new UnityEvent();

    public RectTransform CachedRectTransform
    {
        get { return (RectTransform)transform; }
    }

    public bool IsLocked
    {
        get { return lockImage.activeSelf; }
    }

    public void OnTabClick()
    {
        tabBar.OnTabButtonPress(this);
    }

    public void ActivateTabPanel()
    {
        onTabActivated.Invoke();
    }

    public void SetActiveLockImage(bool _value)
    {
        lockImage.SetActive(_value);
    }

    public void SetInteractable(bool _value)
    {
        button.interactable = _value;
    }

    public void SetSelected(bool _value = true)
    {
        selectedImage.SetActive(_value);
    }
}
