/*
 * Spawns the bullet prefab at the start point with no rotation, then has its RedBullet component
 * fly it toward the end point.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{
    public GameObject go_bullet;
    public Transform startTr;
    public Transform endTr;

    public void Shooting()
    {
   
        GameObject bullet = Instantiate(go_bullet, startTr.position, Quaternion.identity);

        RedBullet redBullet = bullet.GetComponent<RedBullet>();
        redBullet.Shoot(redBullet.transform, startTr.position, endTr.position, 8f, 5f);
    }
  
}
