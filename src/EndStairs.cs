/*
 * When a Player-tagged collider enters, loads the scene named in LevelToLoad, or reports a win
 * through ButtonActions when that name is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndStairs : MonoBehaviour
{
    public string LevelToLoad;

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Player")
        {
            if (LevelToLoad != string.Empty)
            {
                SceneManager.LoadScene(LevelToLoad);
            }
            else
            {
                FindObjectOfType<ButtonActions>().Win();
            }
        }
    }
}
