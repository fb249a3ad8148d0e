/*
 * Floating damage number. It shows the damage at a target's position, tweens upward by riseHeight
 * over riseTime, then hides and returns itself to its pool manager. Awake fills in the cached
 * transform and object if they are unset.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DamageFont : MonoBehaviour
{
    public DamageFontPoolManager myPoolManager;
    public Transform myTrf;
    public GameObject myObj;
    public Text myText;

    public float riseHeight = 2f;
    public float riseTime = 0.5f;

    private void Awake()
    {
        if (myTrf == null)
        {
            myTrf = this.transform;
        }
        if (myObj == null)
        {
            myObj = this.gameObject;
        }
    }

    public void ActiveObject(Transform targetTrf, float damage)
    {
        // The int cast truncates toward zero, so 12.9 shows as 12.
        myText.text = ((int)damage).ToString();
        myTrf.position = targetTrf.position;
        myObj.SetActive(true);
        myTrf.DOMoveY(targetTrf.position.y + riseHeight, riseTime).OnComplete(DisableObject);
    }

    public void DisableObject()
    {
        myObj.SetActive(false);
        myPoolManager.PushObject(this);
    }
}
