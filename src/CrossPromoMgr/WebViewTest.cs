/*
 * Opens the configured m_url through ZenvotiaBrowser.OpenURL whenever OpenWebView is called.
 */
using UnityEngine;
using UnityEngine.Networking;

public class WebViewTest : MonoBehaviour
{
	public string m_url = "https://www.facebook.com/pages/examplepage/123456789012345";
	
	public void OpenWebView()
	{
        ZenvotiaBrowser.OpenURL(m_url);
	}
}
