using System.Collections;
using UnityEngine;

/// <summary>
/// Glides the camera from where it is to the next of its points over moveTime seconds.
/// </summary>
public class UgandaCamera : MonoBehaviour
{
    public Transform[] points;
    public float moveTime = 2f;
    int idx = 0;

    public void MoveNext()
    {
        StartCoroutine("MoveToNext");
    }

    IEnumerator MoveToNext()
    {
        Vector3 from = transform.position;
        Vector3 to = points[idx].position;
        idx++;
        float t = 0;
        while(t < moveTime){
            transform.position = Vector3.Lerp(from, to, t/moveTime);
            t += Time.deltaTime;
            yield return null;
        }
        transform.position = to;
    }
}
