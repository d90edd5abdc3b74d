/*
 * Shows this GameObject only while the state passed to NotifyGameStateChanged equals showForState,
 * hiding it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_Screen : MonoBehaviour
{
    public GameState.CurrentGameState showForState;

    // Use this for initialization
    void Start ()
    {
    
    }

    public void NotifyGameStateChanged(GameState.CurrentGameState newState)
    {
        this.gameObject.SetActive(newState == this.showForState);
    }
}
