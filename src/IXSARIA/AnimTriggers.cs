/*
 * Plays the Idle clip by name on the object's legacy Animation component.
 */
using UnityEngine;

namespace IXSARIA {
    public class AnimTriggers : MonoBehaviour {
	
        public AnimationClip Idle;

	    // PlayIdle
	    public void PlayIdle() {
            GetComponent<Animation>().Play(Idle.name);
	    }
	
    }
}
