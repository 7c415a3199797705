/*
 * Raises a gift-ceremony-completed event when the animator enters the Done state on its base layer
 * while the LevelMenu scene is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CompletedGiftCermonyBehaviour : StateMachineBehaviour {

	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash) {
		base.OnStateMachineExit(animator, stateMachinePathHash);
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		base.OnStateEnter(animator, stateInfo, layerIndex);

		// Only the base layer counts. Entering Done in any other scene does nothing.
		if(layerIndex == 0 && stateInfo.IsName("Done")) {
			if(SceneManager.GetActiveScene().name == "LevelMenu") {
				CompletedCermony();
			}
		}
	}

	public void CompletedCermony() {
		GameEventManager.ThrowGiftCeremonyFromUpdateCompleted();
	}
}
