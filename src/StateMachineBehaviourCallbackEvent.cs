using System;

/// <summary>
/// The action an animator state callback runs when its state is entered.
/// </summary>
public class StateMachineBehaviourCallbackEvent
{
    private Action onStateEnter;

    public void SetOnStateEnter(Action _action)
    {
        onStateEnter = _action;
    }

    public void InvokeOnStateEnter()
    {
        if (onStateEnter != null)
        {
            onStateEnter();
        }
    }
}
