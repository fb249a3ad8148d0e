/*
 * Exposes four public parameterless methods that each invoke one serialized UnityEvent, so a
 * caller can fire listeners wired in the inspector without referencing them.
 */
using UnityEngine;
using UnityEngine.Events;
public class AnimationFunctions : MonoBehaviour
{
    [SerializeField] public UnityEvent attackTargetEvent;
    [SerializeField] public UnityEvent attackTargetEvent2;
    [SerializeField] public UnityEvent afterDestroyEvent;
    [SerializeField] public UnityEvent AttackWait;


    public void AttackTarget()
    {
        attackTargetEvent.Invoke();
    }

    public void AttackTarget2()
    {
        attackTargetEvent2.Invoke();
    }

    public void AfterDestroy()
    {
        afterDestroyEvent.Invoke();
    }

    public void DoAttackWait()
    {
        AttackWait.Invoke();
    }
}
