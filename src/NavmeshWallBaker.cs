/*
 * Declares a component with no members, so attaching it changes nothing.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavmeshWallBaker : MonoBehaviour
{
}
