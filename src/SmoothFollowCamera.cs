/*
 * Eases this object toward Target's position plus Offset each frame. The Lerp factor
 * Time.deltaTime * followSpeed closes that fraction of the remaining gap. For example, at 60 fps
 * with followSpeed 2, it closes about 3.3% of the gap per frame, so the object trails the target
 * and settles smoothly.
 */
using UnityEngine;

public class SmoothFollowCamera : MonoBehaviour
{
    public Transform Target;
    public float followSpeed = 2.0f;
    public Vector3 Offset;

    private Vector3 targetPosition;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        GetTargetPosition();
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * followSpeed);
	}

    void GetTargetPosition()
    {
        targetPosition = new Vector3(Target.position.x + Offset.x, Target.position.y + Offset.y, Target.position.z + Offset.z); 
    }
}
