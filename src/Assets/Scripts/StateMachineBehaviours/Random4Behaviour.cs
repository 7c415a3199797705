/*
 * Sets the animator integer random4 to a random value from 1 to 4 (the int Random.Range excludes
 * 5), both on entering the state machine and on entering a state named Random4.
 */
using UnityEngine;

/// <summary>
/// Syncs a randomized number to different animations.
/// </summary>
public class Random4Behaviour : StateMachineBehaviour
{

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("set");
        animator.SetInteger("random4", Random.Range(1, 5));
    }



    public  override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        if (stateInfo.IsName("Random4"))
        {
            animator.SetInteger("random4", Random.Range(1, 5));
        }
    }
}
