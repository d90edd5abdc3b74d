/*
 * Moves the player one tile at a time on the GridManager grid. Moves come from a mouse swipe that
 * starts on the player's collider, or from the release of an arrow or WASD key. Both inputs set
 * direction flags, offset the current tile, check the target with CheckTile and snap the player
 * onto that tile at its own height. This class changes tileX and tileY only in Start; otherwise
 * they come from SetOccupiedTile, which also unlocks keyboard moves. It also aims and fires an
 * equipped weapon with the mouse, and reports failure when the player's tile disappears.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// This is the minimum number of seconds between two keyboard moves.
    /// </summary>
    public float keyDelay = 0.2f;

    /// <summary>
    /// Stays true from OnMouseDown until OnMouseUp. moveComplete marks a released swipe as handled,
    /// and keyMove locks keys until SetOccupiedTile.
    /// </summary>
    private bool swiping;
    private bool moveComplete;
    private bool keyMove;

    private bool up;
    private bool down;
    private bool left;
    private bool right;
    private Vector3 swipeStart;
    private Vector3 swipeEnd;

    private SpriteRenderer sr;

    private int tileX;
    private int tileY;

    private GridManager GridMan;

    private float timer;

    private bool weaponEquipped;
    private bool fire;
    private Weapon myWeapon;
    /// <summary>
    /// Lasers turns this off when the player is caught; it is also turned off when the player's
    /// tile is gone.
    /// </summary>
    private bool canControl;
    private WeaponLasers closestLaser;

    void Start()
    {
        sr = this.gameObject.GetComponent<SpriteRenderer>();
        GridMan = FindObjectOfType<GridManager>();
        // The player starts at column 4, row 0, which is the middle column of the default 9-wide
        // grid.
        tileX = 4;
        canControl = true;
    }

    void Update()
    {
        if (canControl)
        {

            // While dragging, the sprite is tinted and the direction flags are cleared, so the
            // release decides the direction from scratch.
            if (swiping)
            {
                if (sr != null)
                {
                    sr.color = Color.green;
                }
                moveComplete = false;
                up = down = left = right = false;
            }
            else
            {
                // Runs once after each release, because moveComplete stays true until the next
                // press. Before any swipe both points are zero, so the first pass just sets it.
                if (!moveComplete)
                {
                    if (sr != null)
                    {
                        sr.color = Color.black;
                    }
                    float dis = Vector3.Distance(swipeStart, swipeEnd);
                    // A swipe must be longer than half the player's x scale in world units, for
                    // example 0.5 at scale 1.
                    if (dis > (transform.localScale.x / 2))
                    {
                        float deltaY = swipeEnd.y - swipeStart.y;
                        float deltaX = swipeEnd.x - swipeStart.x;
                        // Each axis counts only past 0.5 world units, and both axes can be set. A
                        // delta of (0.8, 0.3) moves right only, while (0.8, 0.7) moves up and
                        // right on a diagonal.
                        if (deltaY > 0.5f)
                        {
                            up = true;
                            down = false;
                        }
                        else if (deltaY < -0.5f)
                        {
                            up = false;
                            down = true;
                        }
                        else
                        {
                            up = down = false;
                        }

                        if (deltaX > 0.5f)
                        {
                            left = false;
                            right = true;
                        }
                        else if (deltaX < -0.5f)
                        {
                            left = true;
                            right = false;
                        }
                        else
                        {
                            left = right = false;
                        }

                        int my = tileY;
                        int mx = tileX;

                        if (up == true)
                        {
                            my++;
                        }
                        if (down == true)
                        {
                            my--;
                        }
                        if (right == true)
                        {
                            mx++;
                        }
                        if (left == true)
                        {
                            mx--;
                        }

                        if (GridMan != null)
                        {
                            // Moves only into an existing, unoccupied tile inside the grid. The
                            // player keeps its own height on the new tile.
                            if (GridMan.CheckTile(mx, my) == false)
                            {
                                Tile assign = GridMan.GetTile(mx, my);

                                if (assign != null)
                                {
                                    Vector3 pos = assign.GetPosition();
                                    pos.y = transform.position.y;
                                    transform.position = pos;
                                }
                            }
                        }
                    }
                    moveComplete = true;
                }
            }


            if (!keyMove)
            {
                // Keyboard input is read only while unlocked and after the keyDelay deadline.
                if (Time.timeSinceLevelLoad > timer)
                {
                    // Only one key is taken per frame, with priority left, right, up, down, and a
                    // move happens when the key is released.
                    if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A))
                    {
                        left = true;
                        right = false;
                    }
                    else
                    {
                        if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D))
                        {
                            right = true;
                            left = false;
                        }
                        else
                        {
                            if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W))
                            {
                                up = true;
                                down = false;
                            }
                            else
                            {
                                if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S))
                                {
                                    up = false;
                                    down = true;
                                }
                            }
                        }
                    }

                    {
                        // Any direction flag still set, including one left by a swipe handled
                        // earlier this frame, leads to a move attempt here and is then cleared.
                        int my = tileY;
                        int mx = tileX;

                        if (up == true)
                        {
                            my++;
                        }
                        if (down == true)
                        {
                            my--;
                        }
                        if (right == true)
                        {
                            mx++;
                        }
                        if (left == true)
                        {
                            mx--;
                        }

                        if (up || down || left || right)
                        {
                            if (GridMan != null)
                            {
                                if (GridMan.CheckTile(mx, my) == false)
                                {
                                    Tile assign = GridMan.GetTile(mx, my);

                                    if (assign != null)
                                    {
                                        Vector3 pos = assign.GetPosition();
                                        pos.y = transform.position.y;
                                        transform.position = pos;
                                    }
                                }
                            }

                            // For example, with keyDelay 0.2 and a move at 5.0 s, the next key
                            // move cannot come before 5.2 s, and not until SetOccupiedTile clears
                            // keyMove.
                            timer = Time.timeSinceLevelLoad + keyDelay;
                            up = down = left = right = false;
                            keyMove = true;
                        }
                    }
                }
            }

            // Holding the left button starts aiming only when no swipe is in progress; a press on
            // the player's own collider counts as a swipe instead.
            if (Input.GetMouseButton(0) && swiping == false)
            {
                fire = true;
            }

            if (fire)
            {
                if (GetWeaponEquipped())
                {
                    // While aiming, the weapon is asked every frame for its closest laser.
                    // Releasing the button fires that laser and ends aiming; if there was no
                    // laser, aiming continues.
                    closestLaser = myWeapon.DisplayClosestLaser();

                }

                if (Input.GetMouseButtonUp(0) && closestLaser != null)
                {
                    myWeapon.FireSetLaser(closestLaser);
                    fire = false;
                }
            }
		}

        // This check runs even without control, so once the tile is gone the fail state and grid
        // stop are applied again every frame.
        if( GridMan != null )
        {
            if( GridMan.GetTile( tileX, tileY ) == null )
            {
                canControl = false;
                GridMan.SetGridComplete( false );
                FindObjectOfType<GameManager>().SetFail( true );
            }
        }
    }

    void OnMouseDown()
    {
        swiping = true;
        swipeStart = realMousePosition();
    }

    void OnMouseUp()
    {
        swiping = false;
        swipeEnd = realMousePosition();
    }

    Vector3 realMousePosition()
    {
        // Converts the mouse position to world space using a depth of 0.
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
    }

    public void SetOccupiedTile(int x, int y)
    {
        tileX = x;
        tileY = y;
        keyMove = false;
    }

    public void SetWeaponEquipped(bool b, Weapon w)
    {
        weaponEquipped = b;
        myWeapon = w;
    }

    public bool GetWeaponEquipped()
    {
        return weaponEquipped;
    }

    public Weapon GetWeapon()
    {
        return myWeapon;
    }

    public void SetControl(bool c)
    {
        canControl = c;
    }
}
