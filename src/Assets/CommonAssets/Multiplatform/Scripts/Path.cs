using UnityEngine;

namespace Ixrinix {
	/// <summary>
	/// This component is for grouping paths. 
	/// It contains all necessary information about the bezier path and the two blocks the ends of the path snap to.
	/// </summary>
	public class Path : MonoBehaviour {
		public BezierCurve curve;
		public SnapPoint from;
		public SnapPoint to;
		public bool isReversed = false;
		
		private float _reversedAsFloat;
		private int _reversedAsInt;

		/// <summary>
		/// Safe accessor for the reversed variable. Interprets this as a float so you don't have to cast anytime.
		/// </summary>
		public float ReversedFloat {
			get { return _reversedAsFloat; }
		}

		/// <summary>
		/// Safe accessor for the reversed variable. Interprets this as an integer so you don't have to cast anytime.
		/// </summary>
		public int ReversedInt {
			get { return _reversedAsInt; }
		}

		private void Awake() {
			// The sign is cached once: -1 when reversed, 1 otherwise, so callers can multiply
			// headings by it. Later changes to isReversed do not reach ReversedInt or
			// ReversedFloat, while the point and direction getters read isReversed directly.
			_reversedAsInt = isReversed ? -1 : 1;
			_reversedAsFloat = isReversed ? -1 : 1;
		}

		/// <summary>
		/// Gets the generated point, interpolated with an internal reversed flag. Input can be between 0 and 1.
		/// </summary>
		/// <returns>The generated point.</returns>
		/// <param name="elapsedTime">Elapsed time.</param>
		public Vector3 GetGeneratedPoint(float elapsedTime) {
			// Input is clamped to 0..1 and then mirrored on a reversed path. For example, 0.2
			// samples the curve at 0.8.
			elapsedTime = Mathf.Clamp01(elapsedTime);
			return curve.GetGeneratedPoint(isReversed ? 1-elapsedTime : elapsedTime, isReversed);
		}

		/// <summary>
		/// Gets the generated direction, interpolated with an internal reversed flag. Input can be between 0 and 1.
		/// </summary>
		/// <returns>The generated direction.</returns>
		/// <param name="elapsedTime">Elapsed time.</param>
		public Vector3 GetGeneratedDirection(float elapsedTime) {
			elapsedTime = Mathf.Clamp01(elapsedTime);
			return curve.GetGeneratedDirection(isReversed ? 1-elapsedTime : elapsedTime, isReversed);
		}

		/// <summary>
		/// Gets the direction as used by the shader. Input can be between 0 and 1.
		/// </summary>
		/// <returns>The direction.</returns>
		/// <param name="elapsedTime">Elapsed time.</param>
		public Vector3 GetDirection(float elapsedTime) {
			elapsedTime = Mathf.Clamp01(elapsedTime);
			// Unlike the generated variants, no reversed flag is passed to the curve here.
			return curve.GetDirection(isReversed ? 1-elapsedTime : elapsedTime);
		}

		/// <summary>
		/// Gets the velocity of the underlying curve. Useful for TMR paths.
		/// </summary>
		/// <returns>The total velocity.</returns>
		public float GetVelocity() {
			return curve.GetGeneratedVelocity();
		}


		public float GetGeneratedLength(){
			return curve.GetGeneratedLength();
		}
		
		private SnapPoint GetExitSnapPoint(float elapsedTime) {
			SnapPoint result = null;
			// The end is chosen by progress in travel direction: past halfway gives 'to',
			// otherwise 'from'. Exactly 0.5 gives 'from'.
			if((isReversed ? (1-elapsedTime) : elapsedTime) > 0.5f) {
				result = to;
			}
			else {
				result = from;
			}
			return result;
		}
		
		private SnapPoint GetExitSnapPoint(PathingAI leader) {
			// The product of three signs decides the end; positive means moving toward 'to'. For
			// example, reversed (-1) * dir (-1) * flip (1) = 1, which gives 'to'.
			return _reversedAsInt * leader.CurrentDir * leader.CurrentFlip > 0 ? to : from;
		}
		
		/// <summary>
		/// Gets the Path a leader is expected to travel on next (only next, thus not multiple forward iterations are possible).
		/// Note that for correct use, the unchanged reverse flag must be supplied for the useReverseHeading value.
		/// </summary>
		/// <returns>The following Path.</returns>
		/// <param name="leader">The leader whose reverse flag should be supplied for the useReverseHeading value.</param>
		/// <param name="useReverseHeading">If set to <c>true</c>, use reverse heading of the vehicle to determine the path.
		/// For example, useReverseHeading should be set to true if the search is done to determine where the vehicle will 
		/// end up with a reverse driving vehicle. Since leader vehicles should always be topmost and do not have a TargetPath
		/// to follow, useReverseHeading should be set to false.</param>
		public Path GetNextPath(PathingAI leader, bool useReverseHeading = false) {
			Path result = null;
			SnapPoint exitSnapPoint;
			// Flips the heading's sign when searching on behalf of a reverse-driving vehicle.
			int reverseMul = useReverseHeading ? -1 : 1;
			// While the leader or its rearmost follower is on this path, the live heading and dir
			// decide the exit. Otherwise only the orientation decides, plus the heading when
			// useReverseHeading is set.
			if(leader.CurrentPath == this || (leader.RearmostFollower != null && leader.RearmostFollower.CurrentPath == this)) {
				//If(any of) the leader is/are in the path that the search is done for, an exit should be found
				exitSnapPoint = leader.CurrentHeading * ReversedInt * leader.CurrentDir * reverseMul > 0 ? to : from;
			}
			else {
				// For example, a non-reversed path with useReverseHeading false gives 1, so 'to'.
				// With useReverseHeading and heading 1 it gives -1, so 'from'.
				exitSnapPoint = ReversedInt * (useReverseHeading ? reverseMul * leader.CurrentHeading : 1) > 0 ? to : from;
			}
			// Returns null when the chosen end is not connected to another snap point.
			if(exitSnapPoint != null && exitSnapPoint.ConnectedSnapPoint != null) {
				result = exitSnapPoint.ConnectedSnapPoint.CurrentPath;
			}
			return result;
		}
		
		public Path GetTrailingConnectedPath(PathingAI leader) {
			Path result = null;
			if(result == null) {
				// This is the opposite sign test to GetExitSnapPoint(PathingAI), so it picks the
				// end behind the leader.
				SnapPoint exitSnapPoint = leader.CurrentDir * leader.CurrentFlip * ReversedInt < 0 ? to : from;
				if(exitSnapPoint != null && exitSnapPoint.ConnectedSnapPoint != null) {
					result = exitSnapPoint.GetTrailingPath(leader);
					if(result != null) {
						// The trailing path may be swapped for a parallel one from the leader's
						// forward history.
						result = AdjustPathWithForwardHistory(leader, result, exitSnapPoint.ConnectedSnapPoint);
					}
				}
			}
			return result;
		}

		private Path AdjustPathWithForwardHistory(PathingAI leader, Path trailingPath, SnapPoint exitSnapPoint) {
			Path result = trailingPath;
			// Only applies with forward history and a positive heading * flip.
			if(leader.ForwardPathHistory.Count > 0 && leader.CurrentHeading * leader.CurrentFlip > 0) {//we need to go forward and forward history
				bool containsParallelPath = false;
				Path parallelPath = null;
				foreach(Path ph in leader.ForwardPathHistory) {
					// A history path counts as parallel when its 'to' end sits on the same Part as
					// the trailing path's 'to' end. The flag ends true only if the loop broke on a
					// match.
					containsParallelPath = ph.to.Part == trailingPath.to.Part;
					if(containsParallelPath) {
						parallelPath = ph;
						break;
					}
				}
				if(containsParallelPath) {
					SnapPoint nextSnapPoint = (exitSnapPoint == parallelPath.to) ? parallelPath.from : parallelPath.to;//jump from parallel path to parallel path
					Path nextPath = nextSnapPoint.FindPathWithCurve(parallelPath.curve);
					
					// If the path found at the opposite end runs against the trailing path's
					// orientation, it retries from the same end. If no path shares the curve, it
					// falls back to the parallel path itself.
					if(nextPath != null && nextPath.isReversed != trailingPath.isReversed) {
						nextSnapPoint = (exitSnapPoint == parallelPath.to) ? parallelPath.to : parallelPath.from;
						nextPath = nextSnapPoint.FindPathWithCurve(parallelPath.curve);
					}
					
					if(nextPath != null) {
						result = nextPath;
					}
					else {
						result = parallelPath;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Gets the remaining elapsed curve length, which is dependent on the leader's current heading.
		/// Should be used when processing followers, since there, a negative heading might occur.
		/// </summary>
		/// <returns>The remaining curve length.</returns>
		/// <param name="elapsedTime">Elapsed time.</param>
		public float GetRemainingCurveLength(float elapsedTime, PathingAI leader) {
			// A negative heading * dir means moving toward 0, so the remaining part is
			// elapsedTime. For example, length 10 at 0.3 leaves 3 when negative and 7 otherwise.
			bool headingNegative = leader.CurrentHeading * leader.CurrentDir < 0;
			return curve.GeneratedLength * (headingNegative ? elapsedTime : (1-elapsedTime));
		}

		/// <summary>
		/// Gets the elapsed curve length of the path, which is dependent on the leader's current heading.
		/// Should be used when processing followers, since there, a negative heading might occur.
		/// </summary>
		/// <returns>The elapsed curve length.</returns>
		/// <param name="elapsedTime">Elapsed time.</param>
		public float GetElapsedCurveLength(float elapsedTime, PathingAI leader) {
			bool headingNegative = leader.CurrentHeading * leader.CurrentDir < 0;
			return curve.GeneratedLength * (headingNegative ? (1-elapsedTime) : elapsedTime);
		}
	}
}
