/*
 * A laser beam belonging to an Enemy. While the player touches it, it takes away player control,
 * fires all of its enemy's lasers, stops tile removal and reports a loss. It also collects the
 * on-screen enemies overlapping it. Fire shows and tints the beam, spawns a projectile owned by
 * the parent enemy, and starts the death of each collected enemy. Because each of those enemies
 * fires its own lasers as it dies, kills can chain across the board.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lasers : MonoBehaviour
{
    /// <summary>
    /// On-screen enemies currently inside this beam; they are added without duplicates in CheckCol
    /// and removed when they leave the trigger.
    /// </summary>
    private List<Enemy> Enemies;

    public bool complete;

    private PlayerMovement plyr;

    private GridManager gridManager;

    private Enemy parentEnemy;

    void Start()
    {
        gridManager = FindObjectOfType<GridManager>();

        Enemies = new List<Enemy>(); 

        // GetComponentInParent also checks this object itself before searching its parents.
        parentEnemy = transform.GetComponentInParent<Enemy>();
    }

    void Update()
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

    void OnTriggerExit(Collider c)
    {
        // Colliders without an Enemy give null here, and removing null that is not in the list
        // just returns false.
        Enemies.Remove(c.gameObject.GetComponent<Enemy>());
    }

    void CheckCol(Collider c)
    {
        // Because OnTriggerStay also calls this, these steps repeat on every physics step the
        // player remains in the beam.
        if (c.tag == "Player")
        {
            c.gameObject.GetComponent<PlayerMovement>().SetControl(false);

            if (parentEnemy)
            {
                parentEnemy.FireAllWeaponVisuals(true);
            }
            else
            {
                Debug.Log("Error: Laser fired with no enemy parent.");
            }

            if (gridManager != null)
            {
                gridManager.SetGridComplete(false);
            }

            FindObjectOfType<ButtonActions>().Lose();
        }

        if (c.tag == "Enemy")
        {
            Enemy enemy = c.gameObject.GetComponent<Enemy>();
            // Off-screen enemies are never collected, so a beam cannot kill an enemy that has not
            // been activated.
            if (enemy.onScreen && !Enemies.Contains(enemy))
            {
                Enemies.Add(enemy);
            }
        }
    }

    /// <summary>
    /// Activates the beam even if it was hidden, so a dying enemy's lasers show and strike whether
    /// or not it had reached its alert state.
    /// </summary>
    public void Fire( Color shotColor, GameObject projectilePrefab )
    {
        gameObject.SetActive(true);

        // We set the laser's color to that of the piece passed to it.
        SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
        if( sr )
        {
            sr.color = shotColor;
        }

        if( projectilePrefab )
        {
            GameObject pr = Instantiate( projectilePrefab, transform.position, transform.rotation );
            if( parentEnemy )
            {
                pr.GetComponent< SimpleProjectile >().SetOwner( parentEnemy.gameObject );
            }
        }

        // This loop works on a copy of the list. Killed enemies are not removed here, and the
        // dying check below stops a later Fire from calling Death on them again.
        Enemy[] hitEnemies = Enemies.ToArray();
        for( int i = 0; i < hitEnemies.Length; i++ )
        {
            // Null Check!
            if( hitEnemies[i] != null )
            {
                // If not null, check to make sure the enemy IS NOT dying.
                if( hitEnemies[i].IsDeadOrDying() == false )
                {
                    // If it's the first hit.
                    hitEnemies[i].Death();
                }
            }
        }
    }
}
