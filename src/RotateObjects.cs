/*
 * Spins the object by NewAxis every frame, and holding the left button turns it with mouse drag.
 */
using UnityEngine;

public class RotateObjects : MonoBehaviour {
 
 public float RotationSpeed=1;
 public Vector3 NewAxis=Vector3.zero;
   
 void Update () {
 	transform.Rotate(NewAxis);
 	if (Input.GetMouseButton(0)) // if left button pressed...
        transform.Rotate(0, -Input.GetAxis("Mouse X")*RotationSpeed, 0);
 	}
}
