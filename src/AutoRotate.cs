/*
 * Spins this object around its own up axis at rotateSpeed degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{

    public float rotateSpeed = 10.0f;

	void Start ()
    {
        
	}
	
	void Update ()
    {
        transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);
	}
}
