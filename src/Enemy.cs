/*
 * An enemy on the grid that keeps its grid tile marked occupied. Once it is on screen it wakes,
 * waits alertDelay seconds, grows its alert circle, and then turns its lasers on. Death plays a
 * timed sequence that fires every laser in LaserArray, frees the tile, spawns an explosion and
 * removes the object. It also destroys itself if the grid tile under it no longer exists. Enemy
 * deaths chain: a dying enemy fires its lasers, and each laser kills the enemies standing in it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    public GameObject projectilePrefab;

    /// <summary>
    /// This is the wait before a dying enemy fires its lasers; HIT_DEATH_DELAY_POSTSHOOT is the
    /// further wait before it frees its tile and is destroyed, so death takes about 0.75 seconds in
    /// all.
    /// </summary>
    public static float HIT_SHOOT_DELAY_PRESHOOT = 0.25f;
    public static float HIT_DEATH_DELAY_POSTSHOOT = 0.5f;

    public int PieceType;
    public SpriteRenderer PieceDisplay;
    public Transform AlertCircle;
    public GameObject[] LaserArray;
    private float timer;
    private float deathTimer;
    private bool alert;
    private bool fired;
    private bool wake;
    public bool onScreen;
    public float alertDelay = 1.0f;
    public GameObject Explosion;

    public AudioClip laserSound; // sound for the laser

    private Color shotColor;

    /// <summary>
    /// The tile indices start at -1 so the first CalculateCurrentTile sees a change but skips
    /// clearing an old tile.
    /// </summary>
    private int tileX = -1;
    private int tileY = -1;

    private GridManager gridManager;

    void Start()
    {
        if (PieceType < 0)
        {
            PieceType = 0;
        }
        // The alert circle's sprite colour becomes the colour every laser is tinted with when
        // fired.
        shotColor = AlertCircle.gameObject.GetComponent<SpriteRenderer>().color;

        gridManager = FindObjectOfType<GridManager>();

        FireAllWeaponVisuals( false );

        for (int i = 0; i < LaserArray.Length; i++)
        {
            LaserArray[i].gameObject.SetActive(false);
        }

        CalculateCurrentTile( true );
    }

    void Update()
    {
        // The tile is recomputed every frame, so a MoveTurret step moves the occupied mark with
        // the enemy.
        CalculateCurrentTile( true );

        if (onScreen)
        {
            if (wake == false)
            {
                // On the first on-screen frame only the deadline is set. For example, with
                // alertDelay 1 and waking at 3.2 s, alert turns true after 4.2 s.
                timer = Time.timeSinceLevelLoad + alertDelay;
                wake = true;
            }
            else
            {
                if (Time.timeSinceLevelLoad > timer)
                {
                    alert = true;
                }
                else
                {
                    alert = false;
                }

                if (alert && !IsDeadOrDying() )
                {
                    if (AlertCircle != null)
                    {
                        // The circle grows toward scale 1.5 at 5 units per second, and the lasers
                        // switch on only once it is within tolerance. From scale 1 the gap is
                        // about 0.87, so this takes about 0.17 s.
                        if (Vector3Equals(AlertCircle.localScale, new Vector3(1.5f, 1.5f, 1.5f), 0.0001f) == false)
                        {
                            AlertCircle.localScale = Vector3.MoveTowards(AlertCircle.localScale, new Vector3(1.5f, 1.5f, 1.5f), Time.deltaTime * 5.0f);
                        }
                        else
                        {
                            for (int i = 0; i < LaserArray.Length; i++)
                            {
                                LaserArray[i].SetActive(true);
                            }
                        }
                    }
                }
                else
                {
                    // Lasers are hidden while not alert or once dying, so a dying enemy's lasers
                    // are not left active by this method.
                    for (int i = 0; i < LaserArray.Length; i++)
                    {
                        LaserArray[i].SetActive(false);
                    }
                }   
            }  
        }

        // GetTile returns null both outside the grid and for a removed tile, and either case
        // destroys the enemy.
        if (gridManager != null)
        {
            if (gridManager.GetTile(tileX, tileY) == null)
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Maps world position to grid indices as rounded x plus 4 and rounded z. For example, position
    /// (-3.6, 0, 2.2) gives tile (0, 2). The grid is touched only when the tile changed and
    /// updateGrid is true: the old tile is cleared unless it was the -1 start value, and the new
    /// tile is marked occupied.
    /// </summary>
    public void CalculateCurrentTile( bool updateGrid )
    {
        int oldx = tileX;
        int oldy = tileY;

        tileX = Mathf.RoundToInt(transform.position.x) + 4;
        tileY = Mathf.RoundToInt(transform.position.z);

        if (oldx != tileX || oldy != tileY)
        {
            if (updateGrid)
            {
                if (oldx != -1 && oldy != -1)
                {
                    gridManager.ClearTile(oldx, oldy);
                }
                gridManager.SetTileOccupied(tileX, tileY);
            }
        }
    }

    private bool isDying;
    public bool IsDeadOrDying()
    {
        return isDying;
    }

    /// <summary>
    /// isDying is set before the coroutine starts, so IsDeadOrDying is true at once and Lasers.Fire
    /// will not call Death on this enemy again.
    /// </summary>
    public void Death()
    {
        isDying = true;
        StartCoroutine( DoDeathSequence() );
    }

    /// <summary>
    /// The lasers fire partway through the sequence, which lets nearby enemies in their beams start
    /// dying before this one disappears.
    /// </summary>
    private IEnumerator DoDeathSequence()
    {
        yield return new WaitForSeconds( HIT_SHOOT_DELAY_PRESHOOT );

        FireAllWeaponVisuals( true );

        yield return new WaitForSeconds( HIT_DEATH_DELAY_POSTSHOOT );

        FreeTile();

        AlertCircle.gameObject.SetActive( false );

        if (Explosion)
        {
            Instantiate(Explosion, transform.position, Quaternion.identity);
        }

        Destroy( this.gameObject );
    }

    void FreeTile()
    {
        // The GridManager is looked up again here rather than taken from the cached field.
        GridManager gm = FindObjectOfType<GridManager>();

        if( gm != null )
        {
            gm.ClearTile( tileX, tileY );
        }
    }

    /// <summary>
    /// p is compared with the squared distance, so 0.0001 means a distance under 0.01.
    /// </summary>
    bool Vector3Equals(Vector3 a, Vector3 b, float p)
    {
        return Vector3.SqrMagnitude(a - b) < p;
    }

    /// <summary>
    /// Only records the indices without touching the grid; the next CalculateCurrentTile compares
    /// against these values.
    /// </summary>
    public void SetOccupiedTile( int x, int y )
    {
        tileX = x;
        tileY = y;
    }

    /// <summary>
    /// Nothing happens unless guideOn is true. When it is, the laser sound plays if both a clip and
    /// an AudioSource exist, and each laser fires with shotColor and projectilePrefab.
    /// </summary>
    public void FireAllWeaponVisuals(bool guideOn)
    {
        if (guideOn)
        {
            if (laserSound && GetComponent<AudioSource>() != null)
            {
                GetComponent<AudioSource>().PlayOneShot(laserSound);
            }

            for (int i = 0; i < LaserArray.Length; i++)
            {
                LaserArray[i].GetComponent<Lasers>().Fire( shotColor, projectilePrefab );
            }
        }
    }

    public void SetOnScreen(bool s)
    {
        onScreen = s;
    }
}
