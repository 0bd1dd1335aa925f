/*
 * Show opens urlBrowser in the system browser; it needs Awake to have stored the instance first.
 */
using UnityEngine;

public class Facebook : MonoBehaviour {

	public string urlApp;
	public string urlBrowser;

	private static Facebook instance;

	void Awake() {
		instance = this;
	}
	
	public static void Show() {
        Debug.Log("loading facebook link directly in browser on android");
        Application.OpenURL(instance.urlBrowser);
    }
}
