/*
 * Spawns a JoyEffectController prefab on a target, passing 2 or 3 for a regular effect and 5 to 8
 * for a special one.
 */
using UnityEngine;

public class JoyEffect : MonoBehaviour
{
	
	public enum Type
	{
		regular,
		special
	}

	public static void StartJoyEffect(Transform target, Type joyType)
	{
		JoyEffectController jec = GameObject.Instantiate<JoyEffectController>(Resources.Load<JoyEffectController>("JoyEffect"));
		jec.Init(target, joyType, joyType == Type.regular ? Random.Range(2,4) : Random.Range(5,9));
	}

}
