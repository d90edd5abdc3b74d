/*
 * Marks a grid cell as occupied while a player or enemy collider overlaps it, and hands the cell's
 * x, y to that object's PlayerMovement or Enemy component. Setting clear frees the cell 0.1
 * seconds later, and trigger checks are skipped until Update resets the flag. SetDeath makes the
 * cell shrink to zero scale and then destroy itself.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

  public bool occupied;

  public int x, y;

  public bool clear;

  private bool death;

  void Start() {

  }

  // Update is called once per frame
  void Update() {
    // Resetting clear right after Invoke means only one delayed Clear is scheduled per request.
    if (clear) {
      Invoke("Clear", .1f);
      clear = false;
    }

    if (death) {
      // The tolerance is compared with the squared distance, so 0.0001 means within 0.01 units.
      if (Vector3Equals(transform.localScale, Vector3.zero, .0001f)) {
        Destroy(gameObject);
      } else
        transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.zero, Time.deltaTime * 2);
    }
  }

  void Clear() {
    SetOccupied(false);
  }

  public void SetOccupied(bool o) {
    occupied = o;
  }

  public bool GetOccupied() {
    return occupied;
  }

  public void SetAssignment(int a, int b) {
    x = a;
    y = b;
  }

  public Vector3 GetPosition() {
    return transform.position;
  }

  public void SetDeath(bool d) {
    death = d;
  }


  void OnTriggerEnter(Collider c) {
    if (!clear) {
      CheckCollider(c);
    }
  }

  void OnTriggerStay(Collider c) {
    if (!clear) {
      CheckCollider(c);
    }
  }

  /// <summary>
  /// Any collider leaving clears occupied, whatever its tag and whether another object still
  /// overlaps.
  /// </summary>
  void OnTriggerExit(Collider c) {
    if (occupied) {
      SetOccupied(false);
    }
  }

  void CheckCollider(Collider c) {
    if (!clear) {
      if (c.tag == "Player") {

        // set occupied
        SetOccupied(true);

        // send tile assignment to player
        c.gameObject.GetComponent<PlayerMovement>().SetOccupiedTile(x, y);
      }

      if (c.tag == "Enemy") {
        SetOccupied(true);
        c.gameObject.GetComponent<Enemy>().SetOccupiedTile(x, y);
      }
    }
  }

  bool Vector3Equals (Vector3 a, Vector3 b, float p) {
    return ((a - b).sqrMagnitude < p);
  }
}
