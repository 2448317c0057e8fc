/*
 * Pushes the global shader floats PowerCurve, CurveGain and UnlitMix every frame, in edit mode as
 * well as in play mode. The two curve values come from DampedFloat fields whose targets switch
 * between default and flying presets, depending on Runner.Instance.IsFreeModeOn.
 */
using Framework;
using UnityEngine;

namespace GridBasedRunner
{
    [ExecuteInEditMode]
    public class ShadersGlobals : MonoBehaviour
    {
        public DampedFloat PowerCurve;
        public DampedFloat CurveGain;

        public float PowerCurveDefault;
        public float CurveGainDefault;
        public float PowerCurveFlyingMode;
        public float CurveGainFlyingMode;

        public bool UseOnStopMode;
        public float UnlitMix;

        void Update()
        {
            // Without a runner the world is flat.
            if (Runner.Instance == null)
            {
                // With no Runner both curve globals are forced to zero, and UnlitMix keeps
                // whatever value was last set.
                Shader.SetGlobalFloat("PowerCurve", 0f);
                Shader.SetGlobalFloat("CurveGain", 0f);
                return;
            }

            // Damping is applied before this frame's targets are assigned below.
            PowerCurve.ApplyDamping();
            CurveGain.ApplyDamping();

            float power = 0f;
            float gain = 0f;
            // In edit mode without UseOnStopMode, power and gain stay at 0, so the editor view is
            // not curved.
            if (Application.isPlaying || UseOnStopMode)
            {
                bool flying = Runner.Instance.IsFreeModeOn;
                PowerCurve.Target = flying ? PowerCurveFlyingMode : PowerCurveDefault;
                CurveGain.Target = flying ? CurveGainFlyingMode : CurveGainDefault;
                power = PowerCurve.Value;
                gain = CurveGain.Value;
            }

            Shader.SetGlobalFloat("PowerCurve", power);
            Shader.SetGlobalFloat("CurveGain", gain);
            Shader.SetGlobalFloat("UnlitMix", UnlitMix);
        }
    }
}
