/*
 * Counts the checkpoints taken, shows the count on a label and remembers the pose of the latest
 * one. The getters return that pose, which holds default zero values until the first
 * TakeCheckpoint.
 */
using UnityEngine;
using UnityEngine.UI;

public class Checkpoints : MonoBehaviour
{
	[HideInInspector]
	public int checkpointsAmount = 0;
	public Text checkpointsLabel;
	[HideInInspector]
	public Vector3 savePointPos;
	[HideInInspector]
	public Quaternion savePointRot;
	
	public void TakeCheckpoint(Vector3 pos, Quaternion rot)
	{
		checkpointsAmount += 1;
		checkpointsLabel.text = checkpointsAmount.ToString();
		savePointPos = pos;
		savePointRot = rot;
	}
	
	public Vector3 GetSavePointPos()
	{
		return savePointPos;
	}
	
	public Quaternion GetSavePointRot()
	{
		return savePointRot;
	}
}
