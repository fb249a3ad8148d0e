/*
 * Controls a pooled particle effect. ActiveObject places it, shows it and plays it. Update watches
 * the particle, and once it stops, DisableObject moves the object under the pool manager, hides it
 * and returns it through PushObject. Passing returnWhenStopped as false turns off that automatic
 * return, and the object then stays active until DisableObject is called directly.
 */
using UnityEngine;

public class ParticleObject : MonoBehaviour
{
    public ParticlePoolManager myPoolManager;

    public ParticleSystem myParticle;
    public Transform myTrf;
    public GameObject myObj;

    /// <summary>
    /// When true, Update sends the object back to the pool as soon as the particle stops playing.
    /// </summary>
    private bool isReturnWhenStopped;
    public float PlayingTime = 1;
    bool isPlay;

    private void Awake()
    {
        // If the transform or object is not assigned in the inspector, it uses this component's
        // own.
        if (myTrf == null)
        {
            myTrf = this.transform;
        }
        if (myObj == null)
        {
            myObj = this.gameObject;
        }
    }

    void Update()
    {
        if ((isReturnWhenStopped) && (myParticle.isPlaying == false))
        {
            DisableObject(1);
        }
    }

    public void ActiveObject(Vector3 Position, Transform parent = null, bool returnWhenStopped = true)
    {
        isReturnWhenStopped = returnWhenStopped;
        // With no parent given, the object keeps its current parent, which is the pool manager
        // after a return.
        if (parent != null)
        {
            myTrf.parent = parent;
        }

        myTrf.position = Position;
        myObj.SetActive(true);
        myParticle.Play();

        isPlay = true;
    }

    /// <summary>
    /// Used for scaled effects; this version always returns itself to the pool when the particle
    /// stops.
    /// </summary>
    public void ActiveObject(Vector3 Position, float size)
    {
        isReturnWhenStopped = true;

        myTrf.position = Position;

        myTrf.localScale = Vector3.one * size;
        myObj.SetActive(true);
        myParticle.Play();
        isPlay = true;
    }

    public void DisableObject()
    {
        myTrf.SetParent(myPoolManager.transform);
        isReturnWhenStopped = false;
        myObj.SetActive(false);
        myPoolManager.PushObject(this);
    }

    /// <summary>
    /// Also resets the scale to one, so the next use does not inherit a size set through the scaled
    /// ActiveObject.
    /// </summary>
    public void DisableObject(float size)
    {
        myTrf.SetParent(myPoolManager.transform);
        myTrf.localScale = Vector3.one;
        isReturnWhenStopped = false;
        myObj.SetActive(false);
        myPoolManager.PushObject(this);
    }
}
