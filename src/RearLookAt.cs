/*
 * Each frame points this object along its local offset from target, nudged by position, so it
 * looks away from target.
 */
using UnityEngine;

public class RearLookAt : MonoBehaviour {
	public Transform target;
	public Vector3 position;

	void Update ()
	{
		Vector3 relativePos = transform.localPosition - target.localPosition;
		Quaternion rotation = Quaternion.LookRotation(relativePos + position);
		transform.localRotation = rotation;
	}
}
