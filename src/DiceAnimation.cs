/*
 * Hides the dice, then shows it again after a random delay of up to 0.2 seconds and restarts its
 * Animator from Idle with a named trigger.
 */
using UnityEngine;

public class DiceAnimation : MonoBehaviour
{
    public string TargetAnimation = "Red";
    public Animator myAnim;
    public string[] AnimationNames;
    private void Awake()
    {
        myAnim = GetComponent<Animator>();

    }
    int animationIndex;
    public void DiceRot(int index)
    {
        this.gameObject.SetActive(false);
        // The index is kept in a field because Invoke cannot pass arguments; it must fall within
        // AnimationNames.
        animationIndex = index;
        Invoke("SetTriggers", Random.Range(0.0f, 0.2f));
    }
    void SetTriggers()
    {
        this.gameObject.SetActive(true);

        myAnim.Play("Idle");
        myAnim.SetTrigger(AnimationNames[animationIndex]);
    }
}
