/*
 * Button handlers that mark the scene's GameManager as won or failed, then set the shared
 * GameState to GameOver.
 */
using UnityEngine;

public class ButtonActions : MonoBehaviour
{
    public void Win()
    {
        FindObjectOfType<GameManager>().SetWin(true);
        GameState.Instance().SetState(GameState.CurrentGameState.GameOver);
    }

    public void Lose()
    {
        FindObjectOfType<GameManager>().SetFail(true);
        GameState.Instance().SetState(GameState.CurrentGameState.GameOver);
    }
}
