/*
 * Start and Update are empty, so attaching this component adds no behaviour.
 */
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
