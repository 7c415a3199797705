/*
 * Plays the booth music while the game is in play mode and stops it otherwise, checking at Start
 * and on every game-state switch, and unsubscribes on destroy.
 */
using UnityEngine;

public class FunParkBooth : MonoBehaviour
{
    public AudioSource funPatkBoothMusicSource;

    void Start()
    {
        if (GameController.InPlayMode)
        {
            // The isPlaying check keeps the track from restarting.
            if (!funPatkBoothMusicSource.isPlaying)
            {
                funPatkBoothMusicSource.Play();
            }
        }
        GameEventManager.onSwitchedGameStateEvent += OnSwitchedGameStateEvent;
    }

    void OnSwitchedGameStateEvent(GameState oldState, GameState newState)
    {
        if (GameController.InPlayMode)
        {
            if (!funPatkBoothMusicSource.isPlaying)
            {
                funPatkBoothMusicSource.Play();
            }
        }
        else
        {
            funPatkBoothMusicSource.Stop();
        }
    }

    void OnDestroy()
    {
        GameEventManager.onSwitchedGameStateEvent -= OnSwitchedGameStateEvent;
        funPatkBoothMusicSource.Stop();
    }

}
