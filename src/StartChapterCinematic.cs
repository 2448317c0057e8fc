/*
 * Animator state behaviour with no members; it adds no logic to its state.
 */
using Framework;
using UnityEngine;

public class StartChapterCinematic : StateMachineBehaviour {
}
