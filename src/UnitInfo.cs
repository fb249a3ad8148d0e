/*
 * Wraps a pooled unit. ActiveObject sets the parent and position, shows the object and calls DoGen
 * on its AIObject. DisableObject pushes the unit back to its pool and hides it.
 */
using UnityEngine;

public class UnitInfo : MonoBehaviour
{
    public UnitPoolManager myPoolManager;
    public Transform myTrf;
    public GameObject myObj;
    public AIObject myAIUnit;
    private void Awake()
    {
        if (myTrf == null) {
            myTrf = this.transform;
        }
        if (myObj == null)
        {
            myObj = this.gameObject;
        }
        if (myAIUnit == null) {

            // Used as a fallback only when nothing was assigned in the inspector.
            myAIUnit = this.GetComponent<AIUnit>();
        }

        
    }
    public void ActiveObject(Vector3 Position, bool isPlayerUnit, Transform parent=null)
    {
        // The default null parent puts the unit at the scene root.
        myTrf.parent = parent;
        myTrf.position = Position;
        myObj.SetActive(true);
        myAIUnit.DoGen(isPlayerUnit);
    }

    public void DisableObject()
    {
        myPoolManager.PushObject(this);
        myObj.SetActive(false);
    }
}
