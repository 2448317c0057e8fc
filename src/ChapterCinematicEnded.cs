/*
 * On entering its state, starts the menu music and destroys the animator's whole root object.
 */
using UnityEngine;
using Framework.Audio;

public class ChapterCinematicEnded : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AudioManager.Play(AudioTag.MUSIC_MENU, true);
        GameObject.Destroy(animator.transform.root.gameObject);
    }

}
