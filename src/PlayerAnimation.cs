using UnityEngine;

public class PlayerAnimation : MonoBehaviour {

  // The heading of a direction on the ground plane, in degrees, 0 along z.
  public static float HorizontalAngle (Vector3 direction) {
    return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
  }
}
