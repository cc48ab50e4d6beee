using UnityEngine;

/// <summary>
/// Sits on the object tagged "MAIN": runs the race timer, loses the level and switches the control
/// panels.
/// </summary>
public class GameController : MonoBehaviour
{
	public GameObject loseGui;
	
	// Control panels by type: 0 G-sensor, 1 arrows, 2 wheel.
	public GameObject[] controls;
	
	private Timer timer;
	
	void Start ()
	{
		timer = GetComponent<Timer>();
		SetControlType(PlayerPrefs.GetInt("ControlType", 0));
	}
	
	public void StartLineTriggered()
	{
		timer.StartTimer();
	}
	
	public void CheckpointTriggered()
	{
		Debug.Log("Checkpoint :   " + timer.GetFormatTime());
	}
	
	public void FinishLineTriggered()
	{
		timer.StopTimer();
	}
	
	/// <summary>
	/// Sent by CheckingCargo; loses the level as Water does.
	/// </summary>
	void PlayerLose()
	{
		loseGui.SetActive(true);
		Time.timeScale = 0.01f;
		if(AdsManager.Instance)
		{
			AdsManager.Instance.ShowAds();
		}
	}
	
	/// <summary>
	/// Sent by ToggleControls; shows the panel of that type and hides the others.
	/// </summary>
	void SetControlType(int type)
	{
		for(int i = 0; i < controls.Length; i++)
		{
			controls[i].SetActive(i == type);
		}
	}
}
