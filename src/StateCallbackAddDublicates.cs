using UnityEngine;

/// <summary>
/// Animator state behaviour of the duplicates panel's add-duplicates state: runs the panel's callback
/// when the state is entered.
/// </summary>
public class StateCallbackAddDublicates : StateMachineBehaviour
{
    public StateMachineBehaviourCallbackEvent stateMachineBehaviourCallbackEvent;

    public override void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
        if (stateMachineBehaviourCallbackEvent != null)
        {
            stateMachineBehaviourCallbackEvent.InvokeOnStateEnter();
        }
    }
}
