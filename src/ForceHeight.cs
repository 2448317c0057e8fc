/*
 * Pins the object's world Y to Height every frame and keeps its X and Z.
 */
using UnityEngine;

public class ForceHeight : MonoBehaviour {

    public float Height;
    
	void Update () {
        transform.position = new Vector3(transform.position.x, Height, transform.position.z);
	}
}
