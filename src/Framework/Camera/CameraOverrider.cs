/*
 * Asset describing a camera setup that SetCameraOverride copies onto the OverridableCamera
 * singleton. Each of the four tracker targets is looked up by scene object name, and only when its
 * Use flag is on and its name isn't empty; otherwise that tracker is cleared. Offsets, the
 * view-blocker colour, and the damped target, velocity and damping for opacity, field of view and
 * the three vectors are then copied. A flash is triggered last if it is enabled.
 */
using Framework;
using Framework.Camera;
using UnityEngine;

namespace Framework.Camera
{
    [CreateAssetMenu]
    public class CameraOverrider : ScriptableObject
    {
        public bool UseTotalOverrideCamera = true;
        /// <summary>
        /// Scene object name, resolved with GameObject.Find at apply time, so it must match an
        /// active object in the loaded scene.
        /// </summary>
        public string TotalOverrideCamera;
        [Space]
        public bool UseTargetPos = true;
        public string TargetPos;

        [Space]
        public bool UseTargetAim = true;
        public string TargetAim;

        [Space]
        public bool UseTargetUpNode = true;
        public string TargetUpNode;

        [Space]
        public Vector3 TargetPositionOffset;

        public Vector3 TargetAimOffset;

        public Vector3 UpNodeOffset;

        [Space]
        public Color ViewBlockerColor;

        /// <summary>
        /// Only Target, Velocity and Damping of each damped field are copied; the camera's current
        /// Value is not set here, so it isn't snapped.
        /// </summary>
        public DampedFloat ViewBlockerOpacity;

        [Space]
        public DampedFloat Fov;

        [Space]
        public DampedVector3 TargetPositionVector;

        public DampedVector3 AimPositionVector;

        public DampedVector3 UpNodeVector;

        [Space]
        public bool UseFlash;

        public Color FlashColor;
        public float Flashvelocity;

        public void SetCameraOverride()
        {
            OverridableCamera instance = OverridableCamera.Instance;

            if (TotalOverrideCamera != string.Empty && UseTotalOverrideCamera)
            {
                GameObject obj = UnityEngine.GameObject.Find(TotalOverrideCamera);
                // When the named object isn't found, the tracker keeps whatever it held before,
                // unlike the disabled case, which clears it.
                if (obj != null)
                    instance.TotalOverrideCamera = obj.transform;
            }
            else
                instance.TotalOverrideCamera = null;

            if (TargetPos != string.Empty && UseTargetPos)
            {
                GameObject obj = UnityEngine.GameObject.Find(TargetPos);
                if (obj != null)
                    instance.TargetPositionTracker = obj.transform;
            }
            else
                instance.TargetPositionTracker = null;

            if (TargetAim != string.Empty && UseTargetAim)
            {
                GameObject obj = UnityEngine.GameObject.Find(TargetAim);
                if (obj != null)
                    instance.TargetAimTracker = obj.transform;
            }
            else
                instance.TargetAimTracker = null;

            if (TargetUpNode != string.Empty && UseTargetUpNode)
            {
                GameObject obj = UnityEngine.GameObject.Find(TargetUpNode);
                if (obj != null)
                    instance.UpNodeTracker = obj.transform;
            }
            else
                instance.UpNodeTracker = null;


            // Offsets are copied regardless of the Use flags, so they are set even for trackers
            // left unchanged or cleared.
            instance.TargetPositionTrackerOffset = TargetPositionOffset;
            instance.TargetAimTrackerOffset = TargetAimOffset;
            instance.UpNodeTrackerOffset = UpNodeOffset;

            instance.ViewBlockerColor = ViewBlockerColor;
            instance.ViewBlockerOpacity.Target = ViewBlockerOpacity.Target;
            instance.ViewBlockerOpacity.Velocity = ViewBlockerOpacity.Velocity;
            instance.ViewBlockerOpacity.Damping = ViewBlockerOpacity.Damping;

            instance.Fov.Target = Fov.Target;
            instance.Fov.Velocity = Fov.Velocity;
            instance.Fov.Damping = Fov.Damping;

            instance.TargetPositionVector.Target = TargetPositionVector.Target;
            instance.TargetPositionVector.Velocity = TargetPositionVector.Velocity;
            instance.TargetPositionVector.Damping = TargetPositionVector.Damping;

            instance.AimPositionVector.Target = AimPositionVector.Target;
            instance.AimPositionVector.Velocity = AimPositionVector.Velocity;
            instance.AimPositionVector.Damping = AimPositionVector.Damping;

            instance.UpNodeVector.Target = UpNodeVector.Target;
            instance.UpNodeVector.Velocity = UpNodeVector.Velocity;
            instance.UpNodeVector.Damping = UpNodeVector.Damping;

            // Flash colour and velocity reach the camera only when UseFlash is on; with it off, no
            // flash call is made.
            if (UseFlash)
                instance.FlashColor(FlashColor, Flashvelocity);
        }
    }
}
