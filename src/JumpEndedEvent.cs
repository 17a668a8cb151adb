using UnityEngine;

/// <summary>
/// Animator state behaviour; leaving the jump state restores the bike's normal speed.
/// </summary>
public class JumpEndedEvent : StateMachineBehaviour
{
    void OnStateExit()
    {
        BikeControl.Instance.SetToOriginalSpeed();
    }
}
