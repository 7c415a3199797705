/*
 * At Start, subscribes to the first InAppBrowserBridge found and answers each "ping" message from
 * page JavaScript by running javaScriptCode in the browser; other messages are ignored.
 */
using UnityEngine;

public class JSExecute : MonoBehaviour {

    public string javaScriptCode = "alert('pong!')";

	void Start () {
        InAppBrowserBridge inAppBrowserBridge = FindObjectOfType<InAppBrowserBridge>();
        inAppBrowserBridge.onJSCallback.AddListener(OnMessageFromJS);
	}
	
    void OnMessageFromJS(string jsMessage)
    {
        if (jsMessage.Equals("ping"))
        {
            Debug.Log("Ping message received!");
            InAppBrowser.ExecuteJS(javaScriptCode);
        }
    }
}
