	/*
	 * Watches a sphere around center for Parts on the layer chosen by reactTo, and invokes
	 * _onReactorProximity in each physics step where a Part appears that was not there in the step
	 * before. Start seeds the previous-step list so that anything already inside at start does not
	 * fire the event. Each FixedUpdate rebuilds the list from Physics.OverlapSphere, compares it
	 * with the previous list, and then keeps it as the new baseline.
	 */
	using UnityEngine;
	using UnityEngine.Events;
	using System.Collections.Generic;

	public class ProximityReactor : Reactor {
		public ProximityTypes reactTo;
		public Transform center;
	    [Range(0.1f, 10)]
		public float radius;
		public ReactorProximityEvent _onReactorProximity;
		public bool showGizmo;

		private List<Part> _partsHitThisFrame;
		private List<Part> _partsInProximityLastFrame;
	    private List<Part> triggeringParts;

		void Start () {
			int mask = DetermineLayerMask();
			_partsHitThisFrame = new List<Part>();
			if(center != null)
				ProximityCheck(center, radius, mask, out _partsHitThisFrame);
			_partsInProximityLastFrame = _partsHitThisFrame;
		}

		private int DetermineLayerMask () {
			int mask;
			switch(reactTo) {
			case ProximityTypes.vehicle: mask = Layers.vehicleMask;   break;
			case ProximityTypes.character: mask = Layers.characterMask; break;
			case ProximityTypes.cargo:  mask = Layers.cargoMask;    break;
			// Any other value falls back to the vehicle layer.
			default: mask = Layers.vehicleMask; break;
			}
			return mask;
		}

		void FixedUpdate () {
			if(center != null) {
				int mask = DetermineLayerMask();
				ProximityCheck(center, radius, mask, out _partsHitThisFrame);

				// A longer list means something new; if the list is the same length or shorter,
				// each current Part is checked against the last step. With last {A,B} and now
				// {B,C}, C is new and the event fires; with now {A}, nothing fires.
				bool atLeastOneHit = _partsHitThisFrame.Count > _partsInProximityLastFrame.Count;
				if(!atLeastOneHit)
					for(var i = 0; i < _partsHitThisFrame.Count; i++)
						if(!_partsInProximityLastFrame.Contains(_partsHitThisFrame[i])) {
							atLeastOneHit = true;
							break;
						}

				if(atLeastOneHit)
					_onReactorProximity.Invoke();

				// ProximityCheck returns a fresh list each step, so keeping this reference does
				// not tie the two lists together.
				_partsInProximityLastFrame = _partsHitThisFrame;
			}
		}

		public List<Part> GetPartsInProximity () {
			// Returns the list from the latest physics step.
			return _partsHitThisFrame;
		}

		private void ProximityLogic (Transform center, float radius, LayerMask mask, ref List<Part> partsHitLastFrame, Animator animator, AnimatorValueType animatorValueType, int hash) {
		}

		private bool ProximityCheck (Transform center, float radius, int mask, out List<Part> partsHitThisFrame) {
			partsHitThisFrame = new List<Part>();
			bool hitAtLeastOne = false;

			// QueryTriggerInteraction.Collide includes trigger colliders in the overlap.
			Collider[] sensedColliders = Physics.OverlapSphere(center.position, radius, mask, QueryTriggerInteraction.Collide);

			// See if there are now any colliders detected. OverlapSphere returns an array, with a length
			// of however many colliders the overlapSphere hit. If hitColliders.Length != 0 there must be something there.
			hitAtLeastOne = sensedColliders.Length != 0;

			// When OverlapSphere detects a trigger it's detected in the array. The for statement below goes through that array.
			if(hitAtLeastOne)
				for(int i = 0; i < sensedColliders.Length; i++) {
					partsHitThisFrame.Add(sensedColliders[i].Part());
				}
			return hitAtLeastOne;
		}


	    [System.Serializable]
	    public class ReactorProximityEvent : UnityEvent
	    {
	
	    }

	    public enum ProximityTypes
	    {
	        vehicle = 0,
	        character = 1,
	        cargo = 2,
	    }
	}
