/*
 * Builds a floor in the editor as well as at play time. Ticking GenerateFloor lays a width by
 * length grid of FloorPlate copies, centred on x, with alternating light and dark materials and
 * random quarter-turn rotations, parented to this object. Ticking ClearFloor destroys every
 * Floor-tagged object. Each flag resets after one run, so it acts like a button.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FloorGenerator : MonoBehaviour 
{
    public GameObject FloorPlate;
    public Material lightTile;
    public Material darkTile;

	public bool GenerateFloor;
	public bool ClearFloor;

	public int width = 8;
	public int length = 8;


	void Start () 
	{
	
	}
	
	void Update () 
	{
		if( GenerateFloor )
		{
			CreateFloor();
			GenerateFloor = false;
		}

		if( ClearFloor )
		{
			Clear();
			ClearFloor = false;
		}
	}

	void Clear()
	{
		GameObject[] tiles = GameObject.FindGameObjectsWithTag( "Floor" );

		for( int i = 0; i < tiles.Length; i++ )
		{
			// DestroyImmediate is used because deferred Destroy cannot remove objects in edit
			// mode.
			DestroyImmediate( tiles[i] );
		}
	}

    void CreateFloor()
    {
        if( FloorPlate != null )
        {
            bool mat = false;
            
            for( int z = 0; z < length; z++ )
            {
                for( int x = 0; x < width; x++ )
                {
                    // Centres the rows on x. For example, width 8 gives offset 4, so x runs from
                    // -4 to 3.
                    float widthOffset = (width / 2f);
                    Vector3 pos = new Vector3( x - widthOffset, 0, z );
                    GameObject g = Instantiate( FloorPlate, pos, Quaternion.identity );
                    
                    if( darkTile != null && lightTile != null )
					{
						if( mat )
						{
							g.GetComponent< MeshRenderer >().material = darkTile;
							mat = false;
						}
						else
						{
							g.GetComponent< MeshRenderer >().material = lightTile;
							mat = true;
						}
					}
					// Random.Range with ints excludes 4, so the yaw is 0, 90, 180 or 270 degrees.
					g.transform.eulerAngles = new Vector3( 0, 90 * Random.Range( 0, 4 ), 0 );
					g.transform.SetParent( this.transform );
                }

                // With an even width a row ends on the same colour it started, so the extra flip
                // makes the next row start on the other colour and keeps a checkerboard. Odd
                // widths alternate without it.
                if( width % 2 == 0 )
                {
                    if( mat ) 
					{
						mat = false;
					}
					else
					{
						mat = true;
					}
                }
            }
        }
    }
}
