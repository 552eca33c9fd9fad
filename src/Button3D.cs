/*
 * Each trigger entry starts the elevator's descent and sinks this button half a unit.
 */
using UnityEngine;

public class Button3D : MonoBehaviour
{
	public Elevator e;
	
	private void OnTriggerEnter(Collider other)
	{
		e.MoveDOWN();
		transform.Translate(Vector3.down * 0.5f);
	}
}
