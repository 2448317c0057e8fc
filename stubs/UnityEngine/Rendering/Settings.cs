// Stand-in for UnityEngine's lighting and quality settings: Light, RenderSettings, QualitySettings and their enums (values kept).
namespace UnityEngine
{
	/// <summary>
	/// Unity's LightShadows has None, Hard and Soft; this stub's enum has no members, so a field of
	/// this type only ever holds 0.
	/// </summary>
	public enum LightShadows { }
	public enum FogMode { ExponentialSquared = 3 }
	public enum AnisotropicFiltering { Enable = 1 }
	public enum ShadowProjection { StableFit = 1 }

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float ambientIntensity { get; set; } = 1f;
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Light sun { get; set; }
	}

	public static class QualitySettings
	{
		public static int pixelLightCount { get; set; } = 4;
		public static int masterTextureLimit { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static float shadowDistance { get; set; } = 150f;
		public static float shadowNearPlaneOffset { get; set; } = 3f;
		public static int shadowCascades { get; set; } = 4;
	}
}
