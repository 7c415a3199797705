/*
 * Starts, stops, clears, pauses or toggles emission on particle systems picked by game object name
 * from an inspector-assigned list, and runs in edit mode as well. Each of these actions resolves
 * its name argument through FindParticleSystemByName and does nothing when the name is null or no
 * listed system matches, so an unknown name causes no error.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode] 
public class ParticleAnimationEvents : MonoBehaviour 
{
	#region Private variables

	private Transform _transform;

	#endregion

	#region MonoBehaviour functions

	/// <summary>
	/// Systems that can be addressed by name; the name compared is that of each system's game
	/// object, not of the component.
	/// </summary>
	public List<ParticleSystem> particleSystems;

	public void DoNothing() 
	{
		//do nothing
	}

	public void PlayParticleSystem(string nameOfParticleSystem) 
	{
		ParticleSystem particleSystemObject = FindParticleSystemByName(nameOfParticleSystem);
		
		if (particleSystemObject != null) 
		{
			particleSystemObject.Play();
		}
	}

	public void StopParticleSystem(string nameOfParticleSystem) 
	{
		ParticleSystem particleSystemObject = FindParticleSystemByName(nameOfParticleSystem);
		
		if (particleSystemObject != null) 
		{
			particleSystemObject.Stop();
		}
	}

	public void ClearParticleSystem(string nameOfParticleSystem) 
	{
		ParticleSystem particleSystemObject = FindParticleSystemByName(nameOfParticleSystem);
		
		if (particleSystemObject!= null) 
		{
			particleSystemObject.Clear();
		}
	}

	public void PauseParticleSystem(string nameOfParticleSystem) 
	{
		ParticleSystem particleSystemObject = FindParticleSystemByName(nameOfParticleSystem);
		
		if (particleSystemObject != null) 
		{
			particleSystemObject.Pause();
		}
	}

	public void EnableEmissionOnParticleSystem(string nameOfParticleSystem) 
	{
		ParticleSystem particleSystemObject = FindParticleSystemByName(nameOfParticleSystem);
		
		if (particleSystemObject != null) 
		{
			// EmissionModule is a struct, but it acts as a handle onto the system, so setting
			// enabled on this local copy still changes the particle system.
			ParticleSystem.EmissionModule emission = particleSystemObject.emission;
			emission.enabled = true;
		}
	}

	public void DisableEmissionOnParticleSystem(string nameOfParticleSystem) 
	{
		ParticleSystem particleSystemObject = FindParticleSystemByName(nameOfParticleSystem);
		
		if (particleSystemObject != null) 
		{
			ParticleSystem.EmissionModule emission = particleSystemObject.emission;
			emission.enabled = false;
		}
	}

	/// <summary>
	/// Finds the particle system in the list whose game object has the given name.
	/// </summary>
	private ParticleSystem FindParticleSystemByName(string nameOfParticleSystem)
	{
		ParticleSystem result = null;//not found
		
		if (nameOfParticleSystem != null)
		{
			foreach (ParticleSystem ps in particleSystems)
			{
				// Null entries are skipped and the first matching entry wins, so with duplicate
				// names later systems are never reached; the string comparison is exact and
				// case-sensitive.
				if(ps != null && ps.gameObject.name == nameOfParticleSystem)
				{
					result = ps;
					break;
				}
			}
		}
		
		return result;
	}

	#endregion
}
