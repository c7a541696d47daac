using UnityEngine;

// This much simpler version does not support as many features.
// Only root motion animations with no complicated transitions.
// Only movement on a plane.
[System.Serializable]
public class MoveAnimation {
  public AnimationClip clip;
  public Vector3 velocity;
  [HideInInspector]
  public float weight;
  [HideInInspector]
  public bool currentBest;
  [HideInInspector]
  public float speed;
  [HideInInspector]
  public float angle;
  
  virtual public void Init () {
    // Drops vertical motion so speed and angle describe movement on the plane only.
    velocity.y = 0;
    speed = velocity.magnitude;
    angle = PlayerAnimation.HorizontalAngle(velocity);
  }
}
