/*
 * An item that, when consumed with a set of raycast hits, applies the effect for its type and then
 * destroys its part's game object. Only Hay has an effect: it feeds the first animal part found
 * among the hits and plays the item's particles on it.
 */
using UnityEngine;

//represents any item that can be consumed

public class ConsumableItem : PartComponent
{

	public ConsumableItemType itemType;

	ParticleSystem particles;

	public override void Init(Part initializer)
	{
		base.Init(initializer);

		part.MakeConsumable(this);

		// Taken from the children at init and may be null, which PlayParticleEffect tolerates.
		particles = GetComponentInChildren<ParticleSystem>();
	}

	public void Consume(RaycastHit[] hits)
	{
		switch (itemType)
		{
			case ConsumableItemType.Hay:
				ConsumeHay(hits);
				break;
			
			default:
				break;
		}

		// Runs for every item type, including types with no effect and hay that hit no animal.
		GameObject.Destroy(part.GameObject);
	}

	private void ConsumeHay(RaycastHit[] hits)
	{
		Part incomingPart = null;
		
		//Find the Fisrt Animal thats hit by the raycast
		for (int i = 0; i < hits.Length; i++)
		{
			incomingPart = ReferenceManager.GetPart(hits[i].collider);
			
			if (incomingPart != null && incomingPart.IsAnimal)
			{
				PlayParticleEffect(incomingPart.Transform);
	
				incomingPart.Character.OnWasFeededConsumableItem();

				GameEventManager.ThrowFedAnimalEvent(incomingPart);
				// Only the first animal in hit order is fed.
				break;
			}
		}
	}

	private void PlayParticleEffect(Transform parent)
	{
		if (particles != null)
		{
            // Moving the particles under the animal takes them out of the item's hierarchy, so
            // they outlive the Destroy in Consume and are removed after one second instead.
            particles.transform.SetParent(parent, false);
			particles.Play();

			GameObject.Destroy(particles.gameObject, 1.0f);
		}
	}
}
