/*
 * On the first trigger entry only, sinks the button, plays both animations, advances ug, makes ck
 * fly and starts flc's closing fade; closed blocks repeats.
 */
using UnityEngine;

public class HatchButton : MonoBehaviour
{
	public Animation anim1, anim2;
	public UgandaCamera ug;
    public ChickenController ck;
    public FirstLevelCanvas flc;
    bool closed = true;
	
	private void OnTriggerEnter(Collider other)
	{
        if (closed) {
            closed = false;
		    transform.Translate(Vector3.down * 0.5f);
		    anim1.Play();
		    anim2.Play();
		    ug.MoveNext();
            ck.Fly();
            flc.End();
        }
	}
}
