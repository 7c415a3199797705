using UnityEngine;

public class InAppBrowserCommuncation : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Requires an InAppBrowserBridge in the scene when Start runs.
        InAppBrowserBridge inAppBrowserBridge = FindObjectOfType<InAppBrowserBridge>();
        inAppBrowserBridge.onJSCallback.AddListener(OnMessageFromJS);
	}

    void OnMessageFromJS(string jsMessage)
    {
        // Answers the page's native check by calling its SetNativeToTrue function.
        if (jsMessage.Equals("checknative"))
        {
            Debug.Log("Ping message 'checknative' received!");
            InAppBrowser.ExecuteJS("SetNativeToTrue()");
        }
        if (jsMessage.StartsWith("google="))  //This is the case for google play, the javascript command is seperated with a "=" to get the destination for the crosspromotion app on google play
        {
            Debug.Log("Go to google play");
            // 7 is the length of "google=", so "google=com.x.y" yields the package id "com.x.y".
            Debug.Log("market://details?id=" + jsMessage.Substring(7, (jsMessage.Length-7)));  
            Application.OpenURL("market://details?id=" + jsMessage.Substring(7, (jsMessage.Length-7))); //Opens the google play link where the chosen app is
            
        }
        if (jsMessage.StartsWith("amazon="))//This is the case for amazon, the javascript command is seperated with a "=" to get the destination for the crosspromotion app on amazon
        {
            Debug.Log("Go to amazon appstore");
            Debug.Log("market://details?id=" + jsMessage.Substring(7, (jsMessage.Length-7)));
        }
    }
}
