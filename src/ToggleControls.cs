/*
 * Restores the saved control scheme into one of three UI toggles on startup. Later selections are
 * saved, and after half a second the chosen scheme is sent to the object tagged MAIN.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleControls : MonoBehaviour {

    public GameObject toggleGSensor;
    public GameObject toggleArrows;
    public GameObject toggleWheel;

    private int controlType;
    private bool isInit;

    void Awake () {
        this.controlType = PlayerPrefs.GetInt("ControlType", 0);

        // Stored values other than 0, 1 or 2 fall back to 0, the toggleGSensor scheme.
        if (this.controlType > 2 || this.controlType < 0)
            this.controlType = 0;
        
		switch (this.controlType) {
            case 0:
                this.toggleGSensor.GetComponent<Toggle>().isOn = true;
                break;
            case 1:
                this.toggleArrows.GetComponent<Toggle>().isOn = true;
                break;
            case 2:
                this.toggleWheel.GetComponent<Toggle>().isOn = true;
                break;
        }

        // Set last, so any OnSelectControls call that arrives while the saved toggle is switched
        // on is ignored.
        this.isInit = true;
	}

    public void OnSelectControls (int type) {
        if (this.isInit) {
            if (type > 2 || type < 0)
                type = 0;
            
            PlayerPrefs.SetInt("ControlType", type);

            this.controlType = type;
        
            // Invoke finds the method by name, and the half-second delay runs in scaled time, so
            // it stretches when Time.timeScale is lowered.
            Invoke("OnBtnOkSelectedControls", 0.5f);
        }
    }

    public void OnBtnOkSelectedControls () {
        GameObject main = GameObject.FindGameObjectWithTag("MAIN");
        main.SendMessage("SetControlType", this.controlType, SendMessageOptions.DontRequireReceiver);
    }
}
