/*
 * Once its Enemy is on screen, moves it back and forth one unit at a time along x, or along z when
 * vertical is set. It waits moveDelay seconds between steps and glides to each new target at
 * moveSpeed.
 */
using UnityEngine;

public class MoveTurret : MonoBehaviour
{
    public float moveSpeed = 5.0f;
    public int moveAmount = 2;
    public float moveDelay = 2.0f;
    public bool vertical;
    private int maxUnits;
    private int moveUnit;
    private float timer;
    private bool timerSet;
    private bool swap;
    private Vector3 targetPos;

	void Start ()
    {
        // maxUnits counts the positions and moveUnit starts in the middle. For example, moveAmount
        // 2 gives positions 0 to 4 starting at 2, so the turret goes 2 units each way from where
        // it began: 2, 3, 4, 3, 2, 1, 0, 1 and so on.
        maxUnits = (moveAmount * 2) + 1;
        moveUnit = maxUnits / 2;
        targetPos = transform.position;
	}
	
	void Update ()
    {
        // An Enemy component is required on the same object; the turret stays still until
        // ActivateTurret marks that enemy on screen.
        if (gameObject.GetComponent<Enemy>().onScreen)
        {
            if (timerSet == false)
            {
                timer = Time.timeSinceLevelLoad + moveDelay;
                timerSet = true;
            }
            else
            {
                if (Time.timeSinceLevelLoad > timer)
                {
                    // Each step starts from the previous target rather than the current position,
                    // so targets stay on whole units even if the last glide has not finished.
                    Vector3 temp = targetPos;

                    // The direction reverses at either end before stepping, so moveUnit never
                    // leaves 0 to maxUnits-1.
                    if (moveUnit >= maxUnits - 1)
                    {
                        swap = true;
                    }
                    else if (moveUnit <= 0)
                    {
                        swap = false;
                    }

                    if (!vertical)
                    {
                        if (!swap)
                        {
                            temp.x += 1;
                            moveUnit++;
                        }
                        else
                        {
                            temp.x -= 1;
                            moveUnit--;
                        }
                    }
                    else
                    {
                        if (!swap)
                        {
                            temp.z += 1;
                            moveUnit++;
                        }
                        else
                        {
                            temp.z -= 1;
                            moveUnit--;
                        }
                    }

                    targetPos = temp;
                    // Clearing timerSet starts a new delay on the next frame, so steps are
                    // moveDelay apart plus one frame.
                    timerSet = false;
                }
            }

            // The glide runs on every on-screen frame, and Enemy recomputes its grid tile from
            // this position.
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * moveSpeed);
        }
    }

    bool Vector3Equals(Vector3 a, Vector3 b, float p)
    {
        return Vector3.SqrMagnitude(a - b) < p;
    }
}
