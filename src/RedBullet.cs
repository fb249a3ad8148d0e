/*
 * Moves a transform along a parabolic arc in a coroutine and destroys its object on arrival.
 */
using System.Collections;
using UnityEngine;

public class RedBullet : MonoBehaviour
{
    public void Shoot(Transform bulletTrf, Vector3 startPosition, Vector3 endPosition, float height, float flyTime)
    {
        StartCoroutine(Fly(bulletTrf, startPosition, endPosition, height, flyTime));
    }

    IEnumerator Fly(Transform bulletTrf, Vector3 startPosition, Vector3 endPosition, float height, float flyTime)
    {
        float time = 0;
        while (time < flyTime)
        {
            float rate = time / flyTime;
            // Adds height * 4 * r * (1 - r) to the straight path. This is 0 at both ends and
            // exactly height at r = 0.5.
            bulletTrf.position = startPosition + (endPosition - startPosition) * rate + new Vector3(0, height * 4f * rate * (1f - rate), 0);
            yield return null;
            time += Time.deltaTime;
        }
        // Snaps to the exact end point, because the loop usually stops short. A flyTime of zero or
        // less skips the loop entirely.
        bulletTrf.position = endPosition;
        Destroy(bulletTrf.gameObject);
    }
}
