/*
 * On Start, sets isReady on both animators and starts audioToPlay with the flag BossFight passes
 * for its music.
 */
using UnityEngine;

public class CinematicController : MonoBehaviour {

	public Framework.Audio.AudioTag audioToPlay;
	public Animator cinematicAnimator;
	public Animator fadeAnimator;

	private void Start()
	{
		cinematicAnimator.SetBool("isReady", true);
		fadeAnimator.SetBool("isReady", true);
		Framework.Audio.AudioManager.Play(audioToPlay, true);
	}
}
