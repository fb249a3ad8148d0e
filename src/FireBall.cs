/*
 * Returns this fireball to its pool: it deactivates the object, then pushes it to its pool
 * manager.
 */
using UnityEngine;

public class FireBall : MonoBehaviour
{
    public FireBallPoolManager myFireBallPoolManager;
    
	public void DisableObject()
    {
        gameObject.SetActive(false);
        myFireBallPoolManager.PushObject(this);
    }
}
