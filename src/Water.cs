/*
 * When the player enters this trigger, it nearly freezes time, shows the lose screen, shows ads if
 * available and logs an analytics event.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class Water : MonoBehaviour {

    public GameObject loseGui;

    void OnTriggerEnter (Collider other) {
        if (other.CompareTag("Player")) {
            Time.timeScale = 0.01f;
            loseGui.SetActive(true);
            if (AdsManager.Instance)
                AdsManager.Instance.ShowAds();
            Analytics.CustomEvent("Water_Falling");
        }
    }
}
