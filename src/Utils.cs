/*
 * Gathers UI-callable helpers for scene loading, links, quitting, ads, time scale and analytics
 * events. Scene loads reset Time.timeScale to 1 so a paused or slowed game does not carry over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections;

public class Utils : MonoBehaviour {

    public void LoadSceneDelay (string name) {
        // Reset before waiting, because WaitForSeconds uses scaled time and would never finish at
        // a zero time scale.
        Time.timeScale = 1.0f;
        StartCoroutine(LoadSceneDelayCoroutine(name));
    }

    IEnumerator LoadSceneDelayCoroutine (string name) {
        yield return new WaitForSeconds(3);

        LoadScene(name);
    }

    public void LoadScene (string name) {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(name);
    }

    public void OpenUrl (string url) {
        Application.OpenURL(url);
    }

    public void Quit () {
        Application.Quit();
    }

    public void RateGame (){
        Application.OpenURL("https://play.google.com/store/apps/details?id="+Application.identifier);
    }

    public void ShowAds () {
        // Ads are skipped when no AdsManager instance exists.
        if (AdsManager.Instance)
			AdsManager.Instance.ShowAds();
    }

    public void SetTimeScale (float scale) {
        Time.timeScale = scale;
    }

    public void Restart () {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Analytics (string name) {
        UnityEngine.Analytics.Analytics.CustomEvent(name);
    }
}
