using UnityEngine;

/// <summary>
/// The race time, in scaled game time while running.
/// </summary>
public class Timer : MonoBehaviour
{
	private float time;
	private bool isRunning;
	
	public void StartTimer()
	{
		isRunning = true;
	}
	
	public void StopTimer()
	{
		isRunning = false;
	}
	
	void Update()
	{
		if(isRunning)
		{
			time += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// "mm:ss", e.g. 75 seconds give "01:15".
	/// </summary>
	public string GetFormatTime()
	{
		int seconds = (int)time;
		return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
	}
}
