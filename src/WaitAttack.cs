/*
 * An Animator state behaviour with no overrides, so it adds no logic to its state.
 */
using UnityEngine;

public class WaitAttack : StateMachineBehaviour
{
   
}
