/*
 * Spins its object about the local Z axis each frame, faster the farther it is from the main
 * camera.
 */
using UnityEngine;

namespace IXSARIA
{
    public class RotateWithCamDistance : MonoBehaviour
    {
        public float Speed;

        void Update()
        {
            if (Camera.main == null)
                return;
            float dist = (transform.position - Camera.main.transform.position).magnitude;
            // The angle is per frame, not per second. With Speed 0.5 at distance 10, that is 5
            // degrees each frame.
            transform.localRotation = transform.localRotation * Quaternion.AngleAxis(Speed * dist, Vector3.forward);
        }
    }
}
