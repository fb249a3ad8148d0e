/*
 * Drives a preview character's Animator through the bool parameters Attack, isIdle, isWalking and
 * isDead. Attack spawns a particle at partiPos after 0.8 s and returns to idle after 1.5 s through
 * delayed calls made by method name.
 */
using UnityEngine;
using UnityEngine.AI;
public class MoveTest : MonoBehaviour
{
    public Animator animator;

    public ParticleSystem atkParti;
    public Transform partiPos;

    void Start()
    {
        // If no Animator is assigned in the inspector, it uses the one on this object.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    public void Attack()
    {
        animator.SetBool("Attack", true);
        animator.SetBool("isIdle", false);
        // Invoke looks these methods up by their string names, so renaming either method stops the
        // delayed call.
        Invoke("AttackParticle", 0.8f);
        Invoke("AttackFinished", 1.5f);
    }

    void AttackParticle()
    {
        Instantiate(atkParti, partiPos.position, Quaternion.identity);
    }

    void AttackFinished()
    {
        animator.SetBool("Attack", false);
        animator.SetBool("isIdle", true);
    }

    public void IdleMotion()
    {
        animator.SetBool("isIdle", true);
        animator.SetBool("isWalking", false);
        animator.SetBool("isDead", false);
    }

    public void Walking()
    {
        animator.SetBool("isWalking", true);
        // Clears any running attack, with its pending delayed calls, so the walk state does not
        // overlap it.
        CancelInvoke();
        AttackFinished();
        animator.SetBool("isIdle", false);
    }

    public void Dead() {
        animator.SetBool("isDead", true);
        animator.SetBool("isIdle", false);
    }
}
