/*
 * Trigger lines report to the GameController on the MAIN-tagged object when a collider tagged Car
 * Collider crosses them. The call made depends on checkpointType, which selects the start line,
 * checkpoint or finish line handler.
 */
using UnityEngine;

public enum CheckpointType
{
	StartLine = 0,
	Checkpoint = 1,
	FinishLine = 2
}

public class Checkpoint : MonoBehaviour {

	public CheckpointType checkpointType;

	/// <summary>
	/// Each line fires only once, because nothing resets isTriggered.
	/// </summary>
	bool isTriggered;

	/// <summary>
	/// Looked up once in Start from the object tagged MAIN and reused for every crossing.
	/// </summary>
	GameController gameCtrl;
	// Use this for initialization
	void Start () {
		gameCtrl = GameObject.FindGameObjectWithTag("MAIN").GetComponent<GameController>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Car Collider")
		{
			if(isTriggered == false)
			{
				switch (checkpointType) 
				{
					case CheckpointType.StartLine:
						gameCtrl.StartLineTriggered();
						break;
					case CheckpointType.Checkpoint:
						gameCtrl.CheckpointTriggered();
						break;
					case CheckpointType.FinishLine:
						gameCtrl.FinishLineTriggered();
						break;
				}
				isTriggered = true;
			}
		}
	}
}
