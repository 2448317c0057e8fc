/*
 * Produces a camera position that starts at one target's position and moves along the forward axis
 * of another target's orientation. The distance along that axis is driven by the mouse scroll
 * wheel and kept within min..max, and the orientation comes straight from the direction target.
 */
namespace Framework.Camera
{
    using UnityEngine;

    [AddComponentMenu(""), Descriptor(Name = "Zoom Target")]
    public class CameraZoomTarget : CameraTarget
    {
        [Inspect, CreateDerived] public CameraTarget linearPosition;
        [Inspect, CreateDerived] public CameraTarget linearDirection;

        [Inspect] public float speed;
        [Inspect] public float min;
        [Inspect] public float max;

        /// <summary>
        /// Zoom distance along the direction's forward axis. It keeps its value between calls and
        /// is changed only inside GetPosition.
        /// </summary>
        private float offset;

        public override Vector3 GetPosition()
        {
            if (linearPosition == null || linearDirection == null)
            {
                return Vector3.zero;
            }

            // Each call adds the current scroll delta once. For example, with speed 2 and a delta
            // of 0.1 the offset grows by 0.2 before being clamped to min..max.
            offset = Mathf.Clamp(offset + Input.GetAxis("Mouse ScrollWheel") * speed, min, max);
            return linearPosition.GetPosition() + linearDirection.GetOrientation() * Vector3.forward * offset;
        }

        public override Quaternion GetOrientation()
        {
            if (linearDirection == null)
            {
                return Quaternion.identity;
            }

            return linearDirection.GetOrientation();
        }
    }
}
