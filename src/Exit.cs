/*
 * Marks the game as won through GameManager when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Player")
        {
            FindObjectOfType<GameManager>().SetWin(true);
        }
    }
}
