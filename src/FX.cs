/*
 * Animator state behaviour that spawns the VFX prefab once per state entry, after Delay seconds
 * spent in the state, and can parent it to the animated object.
 */
using UnityEngine;

public class FX : StateMachineBehaviour {

    public GameObject VFX;
    public bool Parent;
    public float Delay;
    public Vector3 Offset = Vector3.zero;
    float frame = 0.0f;
    bool didSpawn = false;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Resetting both here lets the effect fire again each time the state is re-entered.
        frame = 0.0f;
        didSpawn = false;
	}

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        frame += Time.deltaTime;
        // The comparison is strict, so with Delay 0 the spawn happens on the first update with a
        // positive deltaTime; didSpawn stops later updates from spawning again.
        if (frame > Delay) {
            Spawn (animator);
        }
    }

    void Spawn(Animator animator) {
        if(didSpawn) {
            return;
        }

        didSpawn = true;

        GameObject vfx = Instantiate(VFX, animator.transform.position, animator.transform.rotation) as GameObject;

        if(!Parent) {
            return;
        }

        // Unparented effects keep the animator's world pose; parented ones move to Offset in local
        // space with no local rotation.
        vfx.transform.parent = animator.transform;
        vfx.transform.localPosition = Vector3.zero + Offset;
        vfx.transform.localRotation = Quaternion.identity;

    }
}
