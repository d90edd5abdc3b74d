/*
 * A pickup weapon that attaches to the player on trigger contact. All of its lasers start hidden,
 * and DisplayClosestLaser shows only the one pointing nearest the mouse, returning it for
 * FireSetLaser.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public WeaponLasers[] LaserArray;

    void Start()
    {
        for (int i = 0; i < LaserArray.Length; i++)
        {
            LaserArray[i].SetShown(false);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Player")
        {
            transform.SetParent(c.transform);
            transform.position = c.transform.position;
            c.gameObject.GetComponent<PlayerMovement>().SetWeaponEquipped(true, this);
        }
    }

    public WeaponLasers DisplayClosestLaser()
    {
        // The pointer, carried along the camera's view onto the weapon's height.
        Transform cam = Camera.main.transform;
        Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // This slides the point along the view direction until its y equals the weapon's. For
        // example, with pointer y 10, weapon y 0 and forward y -0.5, it moves (0-10)/(-0.5) = 20
        // units.
        pointer = pointer + cam.forward * ((transform.position.y - pointer.y) / cam.forward.y);
        Vector3 aim = (pointer - transform.position).normalized;

        WeaponLasers closest = null;
        // Dot products of unit vectors lie in [-1, 1], so the first laser always beats -2; with an
        // empty LaserArray the method returns null.
        float best = -2.0f;
        for (int i = 0; i < LaserArray.Length; i++)
        {
            float d = Vector3.Dot(LaserArray[i].transform.forward, aim);
            if (d > best)
            {
                best = d;
                closest = LaserArray[i];
            }
        }

        for (int i = 0; i < LaserArray.Length; i++)
        {
            LaserArray[i].SetShown(LaserArray[i] == closest);
        }
        return closest;
    }

    public void FireSetLaser(WeaponLasers w)
    {
        w.Fire();
    }
}
