using UnityEngine;

namespace Framework.Camera
{
    /// <summary>
    /// Drives the camera of its GameObject with a CameraContext. A transition blends from the
    /// context in use to a new one over a time; an additive context is laid on top with a weight
    /// that rises to 1 or falls to 0 over a time.
    /// </summary>
    public class CameraBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The context used at start and after a reset.
        /// </summary>
        public CameraContext defaultContext = new CameraContext();

        CameraContext current;
        CameraContext previous;
        CameraContext blendFrom;
        float blendTime;
        float blendElapsed;

        CameraContext additive;
        float additiveWeight;
        float additiveTarget;
        float additiveSpeed;

        CameraTransform pose;

        /// <summary>
        /// The context that was in use before the last transition.
        /// </summary>
        public CameraContext PreviousContext
        {
            get { return previous; }
        }

        void Start()
        {
            UnityEngine.Camera cam = GetComponent<UnityEngine.Camera>();
            pose = new CameraTransform(cam != null ? cam.fieldOfView : 60f, transform.position, transform.rotation);
            ContextReset();
        }

        /// <summary>
        /// Blends to context over time seconds; with no time the camera cuts to it.
        /// </summary>
        public void Transition(CameraContext context, float time)
        {
            if (context == null || context == current) return;

            context.Init();
            previous = current;
            current = context;
            if (time > 0.0f && previous != null)
            {
                blendFrom = previous;
                blendTime = time;
                blendElapsed = 0.0f;
            }
            else
            {
                blendFrom = null;
                pose = current.JumpCut(pose);
            }
        }

        /// <summary>
        /// Lays context over the current one, its weight rising to 1 over time seconds.
        /// </summary>
        public void AdditiveTransition(CameraContext context, float time)
        {
            if (context == null) return;

            context.Init();
            additive = context;
            additiveWeight = 0.0f;
            additiveTarget = 1.0f;
            additiveSpeed = time > 0.0f ? 1.0f / time : float.MaxValue;
        }

        /// <summary>
        /// Fades the additive context out over time seconds.
        /// </summary>
        public void RemoveAdditive(float time)
        {
            additiveTarget = 0.0f;
            additiveSpeed = time > 0.0f ? 1.0f / time : float.MaxValue;
        }

        /// <summary>
        /// Cuts back to the default context at once and drops the additive one.
        /// </summary>
        public void ContextReset()
        {
            additive = null;
            additiveWeight = 0.0f;
            blendFrom = null;
            previous = null;
            current = defaultContext;
            current.Init();
            pose = current.JumpCut(pose);
            Apply(pose);
        }

        void LateUpdate()
        {
            float deltaTime = Time.deltaTime;
            CameraTransform next = current.Update(pose, deltaTime);

            if (blendFrom != null)
            {
                blendElapsed += deltaTime;
                float weight = Mathf.Clamp01(blendElapsed / blendTime);
                next = CameraTransform.Merge(blendFrom.Update(pose, deltaTime), next, weight);
                if (weight >= 1.0f) blendFrom = null;
            }
            pose = next;

            CameraTransform result = pose;
            if (additive != null)
            {
                additiveWeight = Mathf.MoveTowards(additiveWeight, additiveTarget, additiveSpeed * deltaTime);
                result = CameraTransform.Add(result, additive.AdditiveUpdate(), additiveWeight);
                if (additiveWeight <= 0.0f && additiveTarget <= 0.0f) additive = null;
            }
            Apply(result);
        }

        void Apply(CameraTransform result)
        {
            transform.position = result.position;
            transform.rotation = result.rotation;
            UnityEngine.Camera cam = GetComponent<UnityEngine.Camera>();
            if (cam != null) cam.fieldOfView = result.fieldOfView;
        }
    }
}
