/*
 * Turns off navigation events of the current EventSystem once, when this component starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DisableNavigationEvents : MonoBehaviour {
    void Start()
    {
		EventSystem.current.sendNavigationEvents = false;
    }
}
