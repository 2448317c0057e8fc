/*
 * Spins target each frame by the three speeds in degrees per second around its local axes; an
 * unset target becomes this object's own transform, and spinning starts the next frame.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour {

    public float speedX;
    public float speedY;
    public float speedZ;
    public Transform target;

    // Update is called once per frame
    void Update () {
        if(target != null){
        target.Rotate (speedX * Time.deltaTime, speedY * Time.deltaTime, speedZ * Time.deltaTime);
        }else {
            target = transform;
        }
    }
}
