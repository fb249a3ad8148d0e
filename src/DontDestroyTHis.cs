/*
 * Keeps this GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class DontDestroyTHis : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
