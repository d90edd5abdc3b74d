using UnityEngine;

/* A mono behaviour for handling very simple projectiles. 
 * localVelocity is the velocity of the projectile 
 * in local space 
 * killDistance is the distance travelled before the 
 * projectile destroys itself 
 * doRaycast tells the projectile whether to raycast, or 
 * just move forward. Raycasting does not currently seem to 
 * work when passing hit reference as out */

public class SimpleProjectile : MonoBehaviour {

    private const int LASER_COLLISION_LAYER = 8;


    // Local Velocity of projectile before transform applied
	public Vector3 localVelocity;
    
    // Max distance the projectile is allowed to travel before despawning
	public float killDistance;            
    
    // Whether or not to raycast between frames, for high accuracy at high speeds
	public bool  doRaycast;            
    
    // Who fired this projectile
	private GameObject owner;             
    
    // Cached starting position of the projectile
	private Vector3 startPos;
    
    // Cached transform of this gameobject
	private Transform t;               

	// Caching at game start
	void Start () 
	{
		// Kept in local space, so the kill distance is measured relative to any parent.
		startPos = transform.localPosition;
		t = GetComponent<Transform>();
	}
	
    // Used to set the owner of this projectile. This is important for raycast collisions

	public void SetOwner( GameObject o )
	{
		owner = o;
	}

    // Update the projectile movement and collisions
    void Update ()
    {
		// localVelocity is turned into this transform's space. deltaPos is this frame's step.
		Vector3 translatedVel = transform.TransformVector( localVelocity );
		Vector3 deltaPos = translatedVel * Time.deltaTime;
        
        // Update the position with raycast collision
		bool  didHit = false;
        if( doRaycast )
        {
            Vector3 positionNextFrame = t.position + deltaPos;
            Vector3 toNext = positionNextFrame - t.position;
            
            // Casts only across this frame's step. Hits arrive in no set order, and the loop stops
            // at the first one that qualifies.
            RaycastHit[] hitInfo = Physics.RaycastAll( transform.position, toNext.normalized, toNext.magnitude );
            
            for( int i = 0; i < hitInfo.Length; i++ )
            {
                GameObject fromHit = hitInfo[i].collider.gameObject;
                // Passes through its owner and through any laser beam.
                if( fromHit != owner 
					&& fromHit.GetComponent< Lasers >() == null
					&& fromHit.GetComponent< WeaponLasers >() == null )
                {
                    // Stops at the hit point. After this, killDistance is reached only if the hit
                    // lay beyond it.
                    transform.position = hitInfo[i].point;
                    localVelocity = Vector3.zero;
                    didHit = true;
                    break;
                }
            }
        }
        // OR update the position without raycast collision

        if( !didHit )
		{
			t.localPosition += deltaPos;
		}
	
		if( (t.localPosition - startPos).magnitude > killDistance )
		{
			Destroy( this.gameObject );
		}
	}
}
