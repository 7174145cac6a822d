/*
 * Drives one reel of a roller by moving the root rect vertically over a strip of items spaced
 * ELEMENT_HEIGHT apart. Every position is wrapped into 0 to rollMaxHeight so the strip loops.
 * StartRoll makes Update speed the reel up to maxSpeed. StopRoll then waits until the reel is at
 * least one item from the target, eases onto it and starts BounceAnimation, which overshoots along
 * animationCurve while the item name fades in.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RollElementView : MonoBehaviour
{
    private const float ROLL_VELOCITY_PIXELS_IN_SECONDS = -60f;
    private const float ELEMENT_HEIGHT = 196f;

    private enum RollState
    {
        Stop,
        StartRolling
    }

    [SerializeField]
    private AnimationCurve animationCurve;

    [SerializeField]
    private float maxSpeed;

    [SerializeField]
    private RectTransform rootRectTransform;

    [SerializeField]
    private List<RollItemElementView> rollItemElementsList;

    [SerializeField]
    private TextMeshProUGUI elementName;

    private int currentElementId;
    private float rollMaxHeight;

    private RollState rollState;
    private float currentRollSpeedPixelsInSecond;
    private Vector2 positionVector = new Vector2();

    private void Awake()
    {
        this.positionVector = new Vector2();
        // Reel length uses the fixed ELEMENT_HEIGHT, e.g. 5 items give 980 pixels, and item k sits
        // at k * 196.
        this.rollMaxHeight = this.rollItemElementsList.Count * ELEMENT_HEIGHT;
    }

    public RollItemElementView GetItemElementByIndex(int itemIndex)
    {
        // Indexes at or past the count give null.
        if (itemIndex < this.rollItemElementsList.Count)
        {
            return this.rollItemElementsList[itemIndex];
        }

        return null;
    }

    public void SetCurrentElementId(int _currentElement, bool isActive = false)
    {
        rollState = RollState.Stop;
        currentRollSpeedPixelsInSecond = 0f;
        currentElementId = _currentElement;
        MoveRollElementToNewPosition(currentElementId * ELEMENT_HEIGHT);

        if (isActive)
        {
            this.elementName.color = Color.white;
            this.elementName.text = this.rollItemElementsList[this.currentElementId].ItemName;
        }
        else
        {
            this.elementName.color = new Color(1f, 1f, 1f, 0f);
            this.elementName.text = string.Empty;
        }
    }

    public void StartRoll()
    {
        this.elementName.color = new Color(1f, 1f, 1f, 0f);
        this.elementName.text = string.Empty;
        currentRollSpeedPixelsInSecond = 0f;
        rollState = RollState.StartRolling;
    }

    public IEnumerator StopRoll(int _itemIndex)
    {
        this.currentElementId = _itemIndex;
        var startPosition = this.rootRectTransform.anchoredPosition.y;
        var endPosition = this.currentElementId * ELEMENT_HEIGHT;

        // Waits while the reel is less than one item height from the target, so the ease always
        // covers at least one full item.
        while (Mathf.Abs(endPosition - startPosition) < ELEMENT_HEIGHT)
        {
            startPosition = this.rootRectTransform.anchoredPosition.y;
            endPosition = this.currentElementId * ELEMENT_HEIGHT;
            yield return 0;
        }

        rollState = RollState.Stop;
        currentRollSpeedPixelsInSecond = 0f;

        // Keeps the ease moving downward like the roll itself: with 5 items, a move from 300 to
        // target 3 (588) becomes 300 to -392, and the wrap turns -392 back into 588.
        if (startPosition < endPosition)
        {
            endPosition -= this.rollMaxHeight;
        }

        var i = 0f;
        var time = PublicVariables.ROLL_STOP_TIME_IN_SECONDS_FOR_ELEMENT;
        var rate = 1.0f / time;

        while (i < 1.0f)
        {
            // i grows by the frame's share of the stop time, so the ease takes that long whatever
            // the frame rate.
            i += Time.deltaTime * rate;
            var lerpValue = Mathf.Lerp(startPosition, endPosition, i);
            MoveRollElementToNewPosition(lerpValue);
            yield return 0;
        }

        MoveRollElementToNewPosition(endPosition);
        StartCoroutine(BounceAnimation(endPosition));
    }

    private IEnumerator BounceAnimation(float endPosition)
    {
        var i = 0f;
        var time = PublicVariables.ROLL_BOUNCE_TIME_IN_SECONDS_FOR_ELEMENT;
        var rate = 1.0f / time;
        // The overshoot is a quarter to half of an item height (49 to 98 of 196 pixels), chosen
        // anew for each stop.
        var bounceRadius = UnityEngine.Random.Range(49f, 98f);

        this.elementName.text = this.rollItemElementsList[this.currentElementId].ItemName;
        var elementColor = new Color(1f, 1f, 1f, 0f);
        this.elementName.color = elementColor;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            var animValue = animationCurve.Evaluate(i);
            // The curve value scales the overshoot below the end position, while the name's alpha
            // follows i from 0 toward 1.
            var lerpValue = endPosition - animValue * bounceRadius;
            elementColor.a = i;
            this.elementName.color = elementColor;
            MoveRollElementToNewPosition(lerpValue);
            yield return 0;
        }

        elementColor.a = 1f;
    }

    private void Update()
    {
        switch (rollState)
        {
            case RollState.Stop:
                break;
            case RollState.StartRolling:

                // Speed grows more negative each frame by 60 times the fixed timestep, e.g. 1.2
                // per frame at 0.02 seconds, and the position moves by the current speed each
                // frame.
                currentRollSpeedPixelsInSecond += ROLL_VELOCITY_PIXELS_IN_SECONDS * Time.fixedUnscaledDeltaTime;

                // Speeds are negative, so the limit is applied to the magnitude of maxSpeed.
                if (currentRollSpeedPixelsInSecond <= -Mathf.Abs(maxSpeed))
                {
                    currentRollSpeedPixelsInSecond = -Mathf.Abs(maxSpeed);
                }

                var newPosition = this.rootRectTransform.anchoredPosition.y + currentRollSpeedPixelsInSecond;

                MoveRollElementToNewPosition(newPosition);

                break;
        }
    }

    private void MoveRollElementToNewPosition(float newPosition)
    {
        // Negative values of any size wrap back into the reel length.
        if (newPosition < 0)
        {
            // Repeat wraps into [0, rollMaxHeight), e.g. -392 with a length of 980 gives 588.
            newPosition = Mathf.Repeat(newPosition, this.rollMaxHeight);
        }

        // Values above the length are reduced by modulo, e.g. 1100 becomes 120; exactly
        // rollMaxHeight is left as is.
        if (newPosition > this.rollMaxHeight)
        {
            newPosition %= this.rollMaxHeight;
        }

        this.positionVector.Set(0, newPosition);
        this.rootRectTransform.anchoredPosition = this.positionVector;
    }
}
