/*
 * Keeps player option values: per-instance volumes, a god-mode flag and an XP setting, plus
 * graphics quality values as static fields. The graphics values reach the engine only when
 * ApplyOption copies them into Unity's QualitySettings.
 */
using System;
using UnityEngine;

namespace Framework.Core
{
	[Serializable]
	public class OptionManager : Manager<OptionManager>
	{
        public float        MusicVolume;
        public float        SfxVolume;
		[Range(1, 10)]
		public static int   PixelLightCount;
		[Range(128, 4096)]
		public static int   MasterTextureLimit;
		public static	AnisotropicFiltering TextureAnisoTropy;
		public static int   VSync;
		[Range(1,8)]
		public static int   AA;
		public static	ShadowProjection ShadowProjection;
		[Range(1, 1024)]
		public static float ShadowDistance;
		[Range(1,1024)]
		public static float ShadowNearPlaneOffset;
		public static int   ShadowCascades;
        public bool         GodMode;
        [Range(1, 25)]
        public int          Xp;

		/// <summary>
		/// Copies each static graphics value into the matching QualitySettings property. Editing a
		/// field alone changes nothing until this runs.
		/// </summary>
		public static void ApplyOption ()
		{
			QualitySettings.pixelLightCount			= PixelLightCount;
			QualitySettings.masterTextureLimit		= MasterTextureLimit;
			QualitySettings.anisotropicFiltering	= TextureAnisoTropy;
			QualitySettings.vSyncCount				= VSync;
			QualitySettings.antiAliasing			= AA;

			QualitySettings.shadowProjection		= ShadowProjection;

			QualitySettings.shadowDistance			= ShadowDistance;
			QualitySettings.shadowNearPlaneOffset	= ShadowNearPlaneOffset;
			QualitySettings.shadowCascades			= ShadowCascades;
		}

		/// <summary>
		/// Lets code that holds the manager instance trigger the same static apply.
		/// </summary>
		public void ApplyGraphics ()
		{
			ApplyOption ();
		}

        public void ResetProfile   ()
		{
		}
	}
}
