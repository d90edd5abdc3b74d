/*
 * Keeps the game state in a singleton that survives scene loads. It reports each actual state
 * change to UIScreenManager and freezes time while the state is Paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameState : MonoBehaviour
{
	public enum CurrentGameState { Uninitialized, Intro, Playing, Paused, GameOver }

	private static GameState m_Singleton;

    private CurrentGameState currentState = CurrentGameState.Uninitialized;


	/// <summary>
	/// On the first call the singleton is found in the scene and cached. If none exists, null is
	/// returned, and a later call searches again.
	/// </summary>
	public static GameState Instance() 
	{
		if (m_Singleton == null) {
			m_Singleton = FindObjectOfType<GameState>();
		}

		return m_Singleton;	
	}



    public CurrentGameState GetState()
    {
        return currentState;
    }

    public void SetState( CurrentGameState newState )
    {
        CurrentGameState lastState = currentState;

        currentState = newState;

        // Setting the same state again does nothing. Leaving Paused restores the time scale before
        // a new Paused state could set it to zero again.
        if( newState != lastState )
        {
            UIScreenManager.Instance().NotifyGameStateChanged( newState );

            switch( lastState )
            {
                case CurrentGameState.Paused:
                    SetPaused( false );
                break;
            }

            switch( newState )
            {
                case CurrentGameState.Paused:
                    SetPaused( true );
                break;
            }
        }
    }

    void Awake()
    {
        // The state starts as Uninitialized, so this always counts as a change and UIScreenManager
        // is notified from Awake.
        SetState( CurrentGameState.Intro );
        GameObject.DontDestroyOnLoad( this.gameObject );
    }

    void SetPaused( bool paused )
    {
        if( paused )
        {
            // A time scale of 0 makes Time.deltaTime zero, which stops every movement in these
            // scripts that scales by it.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
}
