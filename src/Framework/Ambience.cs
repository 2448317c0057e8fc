/*
 * Asset holding one lighting setup: ambient and sun colors and levels, shadow mode, and linear or
 * exponential fog settings. Instances are created from the asset menu.
 */
using UnityEngine;

namespace Framework
{
    [CreateAssetMenu]
    public class Ambience : ScriptableObject
    {
        public Color AmbientColor;
        public float AmbientLevel;
        public Color SunColor;
        public float SunIntensity;
        public float SunShadowIntensity;
        public LightShadows LightShadows;
        public bool UseFog;
        public Color FogColor;
        public float FogDensity;

		public float fogStartDistance;
		public float fogEndDistance;
		public FogMode FogMode;
    }
}
