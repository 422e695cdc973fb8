/*
 * Forwards a trigger collider's enter and exit callbacks to subscribers as events, passing along
 * the other collider.
 */
using UnityEngine;

public class ShootingSensor : MonoBehaviour {
	public delegate void Triger(Collider other);
	public event Triger TriggerEnterEvent;
	public event Triger TriggerExitEvent;

	void OnTriggerEnter(Collider other) {
		TriggerEnterEvent(other);
	}

	void OnTriggerExit(Collider other) {
		TriggerExitEvent(other);
	}
}
