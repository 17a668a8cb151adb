/*
 * Animator state behaviour that restores the bike's original speed whenever its state exits.
 */
using UnityEngine;

public class JumpEndedEvent : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BikeControl.Instance.SetToOriginalSpeed();
    }
}
