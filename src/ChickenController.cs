using System.Collections;
using UnityEngine;

/// <summary>
/// The chicken of the first level. Fly() lifts it out through the opened hatch to flyPoint over flyTime
/// seconds.
/// </summary>
public class ChickenController : MonoBehaviour
{
    public Transform flyPoint;
    public float flyTime = 2f;

    public void Fly()
    {
        StartCoroutine("FlyOut");
    }

    IEnumerator FlyOut()
    {
        Vector3 from = transform.position;
        float t = 0;
        while(t < flyTime){
            transform.position = Vector3.Lerp(from, flyPoint.position, t/flyTime);
            t += Time.deltaTime;
            yield return null;
        }
        transform.position = flyPoint.position;
    }
}
