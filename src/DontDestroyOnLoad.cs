using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Keeps this object and its children alive when another scene loads.
		GameObject.DontDestroyOnLoad (this.gameObject);
	}
	
}
