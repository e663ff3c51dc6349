/*
 * Forwards 2D trigger enter and exit events by SendMessage to the parent's TransportTrigger and
 * TransportTriggerOut methods, passing the other GameObject.
 */
using UnityEngine;

public class TransportTrigger : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		transform.parent.gameObject.SendMessage("TransportTrigger", collision.gameObject);
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		transform.parent.gameObject.SendMessage("TransportTriggerOut", collision.gameObject);
	}
}
