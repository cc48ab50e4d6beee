/*
 * Sends PlayerLose to the GameController on the MAIN-tagged object when the assigned cargo leaves
 * this trigger.
 */
using UnityEngine;

public class CheckingCargo : MonoBehaviour {
	public GameObject cargo;
	void Start () {
	
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject == cargo)
		{
			GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>().SendMessage("PlayerLose", SendMessageOptions.DontRequireReceiver); 
		}
	}
}
