/*
 * Swaps the directional light's rotation when the game enters or leaves train garage mode. The
 * rotation captured in Awake is restored on exit.
 */
using UnityEngine;

public class DirectionalLightLogic : MonoBehaviour {

	public Transform trainGarageLightDirection;

    private Transform _transform;

    private Quaternion _initialLightDirection;

    private void Awake() {
        _transform = transform;
        _initialLightDirection = transform.rotation;
        GameEventManager.onSwitchedGameStateEvent += OnSwitchedGameState;
    }

    private void OnSwitchedGameState(GameState oldGameState, GameState newGameState) {
        // Leaving the garage is checked first, so a change from the garage to any state restores
        // the initial direction.
        if (oldGameState == GameState.TrainGarageMode) {
            _transform.rotation = _initialLightDirection;
        } else if(newGameState == GameState.TrainGarageMode) {
            _transform.rotation = trainGarageLightDirection.rotation;
        }
    }

    private void OnDestroy() {
        GameEventManager.onSwitchedGameStateEvent -= OnSwitchedGameState;
    }
}
