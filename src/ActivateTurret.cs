/*
 * Places this trigger at the top centre of the screen and parents it to the main camera so it
 * moves with the view. Any Enemy-tagged collider that enters or stays in it is marked as on
 * screen.
 */
using UnityEngine;

public class ActivateTurret : MonoBehaviour
{

	void Start ()
    {
        transform.position = Camera.main.ScreenToWorldPoint(new Vector3((Screen.width/2), Screen.height, 0));
        transform.parent = Camera.main.transform;
	}
	
	void Update ()
    {
	
	}

    void OnTriggerEnter(Collider c)
    {
        CheckCol(c);
    }

    void OnTriggerStay(Collider c)
    {
        CheckCol(c);
    }

    void CheckCol(Collider c)
    {
        if (c.tag == "Enemy")
        {
            c.gameObject.GetComponent<Enemy>().SetOnScreen(true);
        }
    }
}
