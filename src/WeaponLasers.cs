/*
 * Keeps a list of the Enemy-tagged colliders overlapping this beam, adding them on trigger enter
 * or stay without duplicates and dropping them on exit. Fire kills each listed enemy that is not
 * null, dead or dying, then hides the beam. Hiding through SetShown(false) clears the list, so a
 * beam shown again starts with no targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponLasers : MonoBehaviour
{
    private List<Enemy> Enemies = new List<Enemy>();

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
        Enemies.Remove(c.gameObject.GetComponent<Enemy>());
    }

    void CheckCol(Collider c)
    {
        if (c.tag == "Enemy")
        {
            Enemy enemy = c.gameObject.GetComponent<Enemy>();
            if (!Enemies.Contains(enemy))
            {
                Enemies.Add(enemy);
            }
        }
    }

    public void SetShown(bool s)
    {
        gameObject.SetActive(s);
        if (!s)
        {
            Enemies.Clear();
        }
    }

    public void Fire()
    {
        Enemy[] hitEnemies = Enemies.ToArray();
        for (int i = 0; i < hitEnemies.Length; i++)
        {
            if (hitEnemies[i] != null && hitEnemies[i].IsDeadOrDying() == false)
            {
                hitEnemies[i].Death();
            }
        }
        SetShown(false);
    }
}
