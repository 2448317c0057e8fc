/*
 * Keeps the sky box camera aligned with whichever camera OverridableCamera currently exposes. Each
 * frame it copies that camera's rotation and field of view but not its position, and holds its own
 * height at zero. Awake publishes the component through the static Instance.
 */
using Framework;
using UnityEngine;

namespace GridBasedRunner
{
    [RequireComponent(typeof(Camera))]
    public class SkyBoxCamera : MonoBehaviour
    {
        public static SkyBoxCamera Instance;

        private Camera cam;
        public Camera camFollow;

        // Use this for initialization
        void Awake()
        {
            Instance = this;
            cam = GetComponent<Camera>();
        }

        // Update is called once per frame
        void Update()
        {
            // Re-read every frame, so a swapped active camera is followed at once.
            camFollow = OverridableCamera.Instance.Camera;
            transform.rotation = camFollow.transform.rotation;
            cam.fieldOfView = camFollow.fieldOfView;
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
    }
}
