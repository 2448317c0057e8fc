/*
 * Exposes parameterless hooks that play hero sound effects: landing and bounce always play,
 * footsteps only under a condition.
 */
using UnityEngine;
using Framework;
using Framework.Audio;

namespace GridBasedRunner
{
	public class AnimationsEvents : MonoBehaviour
	{
		public void UseAbility()
		{
		}
		
		public void OnHeroLand()
		{
			AudioManager.Play(AudioTag.SFX_HERO_LAND);
		}
		
		public void OnPlasticmanBounce()
		{
			AudioManager.Play(AudioTag.SFX_PLASTICMAN_POWER_1_BOUNCE);
		}

		public void OnFootstepLeft() {
			// Footsteps play only while a run exists with a current hero whose power is active;
			// otherwise the call makes no sound.
			if (Runner.Instance != null && Runner.Instance.CurrentHero != null && Runner.Instance.CurrentHero.HasPowerActive) {
				AudioManager.Play(AudioTag.SFX_SWAMPTHING_FOOTSTEP_L);
			}
		}

		public void OnFootstepRight() {
			if (Runner.Instance != null && Runner.Instance.CurrentHero != null && Runner.Instance.CurrentHero.HasPowerActive) {
				AudioManager.Play(AudioTag.SFX_SWAMPTHING_FOOTSTEP_R);
			}
		}
	}
}
