/*
 * Turns single-finger touch drags into direction events. Awake publishes the instance as a static
 * singleton, which is cleared on destroy. Start derives a pixel dead zone from the screen size.
 * Update measures each drag from the touch's starting point and raises MovementTraked once for
 * each nonzero sign in the adjusted offset.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance;
    
    /// <summary>
    /// Fraction of the smaller screen side; 0.01 on a 1080x1920 screen gives min(10.8, 19.2) = 10.8
    /// px.
    /// </summary>
    [SerializeField] private float moveThresholdSkipInPercientes = 0.01f;
    
    private Vector2 _startPosition;
    private float _moveThresholdSkip;
    
    public event Action<InputMovementDirection> MovementTraked;

    private void OnDestroy()
    {
        Instance = null;
    }
    
    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        _moveThresholdSkip = Mathf.Min(Screen.width * moveThresholdSkipInPercientes,  Screen.height * moveThresholdSkipInPercientes);
    }

    Vector2 delataMoved;

    void Update()
    {
        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                _startPosition = Input.touches[0].position;
            }

            if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Ended)
            {
                // The start is set only on Began, so every Moved frame and the Ended frame measure
                // from the same origin and can raise events again.
                delataMoved = Input.touches[0].position - _startPosition;

                // An axis shorter than the dead zone is zeroed, so a mostly horizontal drag
                // doesn't also report a tiny vertical move.
                if (Mathf.Abs(delataMoved.x) < _moveThresholdSkip)
                {
                    delataMoved.x = 0;
                }

                if (Mathf.Abs(delataMoved.y) < _moveThresholdSkip)
                {
                    delataMoved.y = 0;
                }

                delataMoved = VectorNormalizer.GetNormalize(delataMoved);
                
                // The four sign checks are independent, so a result with both components nonzero
                // raises two events in one frame.
                if (delataMoved.x > 0)
                {
                    SpawnKeyCode(InputMovementDirection.Right);
                }

                if (delataMoved.x < 0)
                {
                    SpawnKeyCode(InputMovementDirection.Left);
                }

                if (delataMoved.y > 0)
                {
                    SpawnKeyCode(InputMovementDirection.Up);
                }

                if (delataMoved.y < 0)
                {
                    SpawnKeyCode(InputMovementDirection.Down);
                }
            }
        }
    }

    private void SpawnKeyCode(InputMovementDirection direction)
    {
        MovementTraked?.Invoke(direction);
    }
}
