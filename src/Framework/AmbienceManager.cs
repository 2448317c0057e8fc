/*
 * Copies an Ambience's values onto RenderSettings and the scene's sun light; the first SetAmbience
 * call first snapshots the current scene into a new Ambience, which SetDefaultAmbience later
 * reapplies.
 */
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Puts an Ambience preset on the scene's lighting and fog. The lighting that the scene had
	/// before the first preset is kept, and SetDefaultAmbience brings it back.
	/// </summary>
	public static class AmbienceManager
	{
		/// <summary>
		/// Stays null until the first SetAmbience, then is never replaced, so later presets never
		/// overwrite the snapshot.
		/// </summary>
		static Ambience defaultAmbience;

		public static void SetAmbience(Ambience ambience)
		{
			// The capture has to come before Apply, or the snapshot would hold the preset instead
			// of the scene's own lighting.
			if (defaultAmbience == null)
			{
				defaultAmbience = Capture();
			}
			Apply(ambience);
		}

		public static void SetDefaultAmbience()
		{
			// Before any SetAmbience there is nothing to restore, so the call does nothing.
			if (defaultAmbience != null)
			{
				Apply(defaultAmbience);
			}
		}

		static void Apply(Ambience ambience)
		{
			RenderSettings.ambientLight = ambience.AmbientColor;
			RenderSettings.ambientIntensity = ambience.AmbientLevel;
			RenderSettings.fog = ambience.UseFog;
			RenderSettings.fogColor = ambience.FogColor;
			RenderSettings.fogDensity = ambience.FogDensity;
			RenderSettings.fogMode = ambience.FogMode;
			RenderSettings.fogStartDistance = ambience.fogStartDistance;
			RenderSettings.fogEndDistance = ambience.fogEndDistance;

			Light sun = RenderSettings.sun;
			// With no sun set, only lighting and fog change and the preset's sun values are
			// ignored.
			if (sun != null)
			{
				sun.color = ambience.SunColor;
				sun.intensity = ambience.SunIntensity;
				sun.shadows = ambience.LightShadows;
				sun.shadowStrength = ambience.SunShadowIntensity;
			}
		}

		static Ambience Capture()
		{
			Ambience current = ScriptableObject.CreateInstance<Ambience>();
			current.AmbientColor = RenderSettings.ambientLight;
			current.AmbientLevel = RenderSettings.ambientIntensity;
			current.UseFog = RenderSettings.fog;
			current.FogColor = RenderSettings.fogColor;
			current.FogDensity = RenderSettings.fogDensity;
			current.FogMode = RenderSettings.fogMode;
			current.fogStartDistance = RenderSettings.fogStartDistance;
			current.fogEndDistance = RenderSettings.fogEndDistance;

			Light sun = RenderSettings.sun;
			// With no sun, the snapshot's sun fields keep whatever a freshly created Ambience
			// holds.
			if (sun != null)
			{
				current.SunColor = sun.color;
				current.SunIntensity = sun.intensity;
				current.LightShadows = sun.shadows;
				current.SunShadowIntensity = sun.shadowStrength;
			}
			return current;
		}
	}
}
