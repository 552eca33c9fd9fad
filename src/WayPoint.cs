using UnityEngine;

public class WayPoint : MonoBehaviour
{
    /// <summary>
    /// Seconds the chicken takes to reach this waypoint from the one before.
    /// </summary>
    public float timeToArrive = 1f;
}
