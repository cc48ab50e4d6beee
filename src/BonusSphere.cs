/*
 * On player contact, hides the sphere and records a checkpoint one unit above it, keeping the
 * sphere's rotation.
 */
using UnityEngine;

public class BonusSphere : MonoBehaviour
{	
	void OnTriggerStay(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			Debug.Log("1");
			gameObject.SetActive(false);
			FindObjectOfType<Checkpoints>().TakeCheckpoint(transform.position + Vector3.up, transform.rotation);
		}
	}
}
