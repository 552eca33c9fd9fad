/*
 * Moves this object between its starting local position and botPos over moveTime seconds. MoveDOWN
 * lerps it down. A trigger entry while it sits at the bottom sends it back up and calls
 * ug.MoveNext.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Elevator : MonoBehaviour
{
    private Vector3 topPos;
    public Vector3 botPos;
    public UgandaCamera ug;

    public float moveTime = 3f;
    /// <summary>
    /// top stays true during the descent and turns false only when MoveDown finishes, so a trigger
    /// entry while going down does nothing.
    /// </summary>
    bool top = true;
    // Start is called before the first frame update
    void Start()
    {
        topPos = transform.localPosition;
    }

    public void MoveDOWN()
    {
        StartCoroutine("MoveDown");
    }

    IEnumerator MoveDown()
    {
        float t = 0;
        while(t < moveTime){
            // t/moveTime runs from 0 toward 1; with moveTime 3, at t = 1.5 the object is halfway
            // between topPos and botPos.
            transform.localPosition = Vector3.Lerp(topPos, botPos, t/moveTime);
            t += Time.deltaTime;
            yield return null;
        }
        top = false;
    }
    IEnumerator MoveUP()
    {
        float t = 0;
        while(t < moveTime){
            transform.localPosition = Vector3.Lerp(botPos, topPos, t/moveTime);
            t += Time.deltaTime;
            yield return null;
        }
        top = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!top)
        {
            // Set at once, so an entry during the climb starts no second climb.
            top = true;
            StartCoroutine("MoveUP");
            ug.MoveNext();
        }
    }
}
