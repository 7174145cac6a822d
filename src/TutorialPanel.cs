using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Tutorial overlay over the current screen: a message with a continue button, a pointer at a
/// target that waits for the player's tap, or a swipe hint. It opens once; the back button does
/// not close it.
/// </summary>
public class TutorialPanel : BasePanel
{
    /// <summary>
    /// Arrow rotation per ArrowPosition (Top, Bottom, Left), pointing at the target.
    /// </summary>
    private static readonly float[] ArrowAngles = { 0f, 180f, 90f };

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject content;

    [SerializeField]
    private GameObject messageBox;

    [SerializeField]
    private TextMeshProUGUI messageText;

    [SerializeField]
    private GameObject continueButton;

    /// <summary>
    /// Arrow, hint text and the tap area over the target.
    /// </summary>
    [SerializeField]
    private RectTransform pointer;

    [SerializeField]
    private RectTransform arrow;

    [SerializeField]
    private TextMeshProUGUI hintText;

    [SerializeField]
    private RectTransform gesture;

    private Callbacks.EmptyCallback onClick;

    protected override void Awake()
    {
        base.Awake();
        isPopup = true;
        isUnique = true;
        blockInputClose = true;
    }

    public void Init(string _text, Callbacks.EmptyCallback _onComplete, TutorialState _state = TutorialState.StateA)
    {
        Setup(_text, _onComplete, _state, true);
    }

    /// <summary>
    /// Points at _target after _delay (so its layout has settled); a tap there or on the continue
    /// button calls _onButtonClick.
    /// </summary>
    public void Init(GameObject _target, Callbacks.EmptyCallback _onButtonClick, ArrowPosition _arrow, TutorialState _state, bool _showContinueButton = true, float _delay = 0.2f, string placeHolderText = "")
    {
        Setup(string.Empty, _onButtonClick, _state, _showContinueButton);
        hintText.text = placeHolderText;
        arrow.localRotation = Quaternion.Euler(0f, 0f, ArrowAngles[(int)_arrow]);
        StartCoroutine(PointAt(_target.transform, _delay));
    }

    /// <summary>
    /// Shows _text with a swipe hint towards _direction; the tutorial step closes the panel.
    /// </summary>
    public void InitWithGesture(string _text, TutorialState _state, Vector2 _direction)
    {
        Setup(_text, null, _state, false);
        gesture.gameObject.SetActive(true);
        gesture.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// False hides the overlay (e.g. while a level-up panel shows over it); true shows it again.
    /// </summary>
    public void SetTransperency(bool _value)
    {
        content.SetActive(_value);
    }

    /// <summary>
    /// The continue button and the tap area over the target: the panel closes first, then the step
    /// goes on.
    /// </summary>
    public void OnTutorialButtonClick()
    {
        Callbacks.EmptyCallback callback = onClick;
        if (callback == null)
        {
            return;
        }
        Close();
        callback();
    }

    private void Setup(string _text, Callbacks.EmptyCallback _onClick, TutorialState _state, bool _showContinueButton)
    {
        StopAllCoroutines();
        onClick = _onClick;
        messageBox.SetActive(!string.IsNullOrEmpty(_text));
        messageText.text = _text;
        continueButton.SetActive(_showContinueButton && _onClick != null);
        pointer.gameObject.SetActive(false);
        gesture.gameObject.SetActive(false);
        animator.SetTrigger(_state.ToString());
    }

    private IEnumerator PointAt(Transform _target, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        pointer.position = _target.position;
        pointer.gameObject.SetActive(true);
    }
}
