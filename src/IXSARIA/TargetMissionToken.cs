/*
 * Token whose public Collect adds one to the current mission's collected amount and destroys the
 * object.
 */
using UnityEngine;
using Framework.Audio;

namespace IXSARIA{
	public class TargetMissionToken : MonoBehaviour {

        private bool isCollected;

		#region Methods
		public void Collect() {
            if (!isCollected)
            {
                GameManager.Instance.CurrentMission.AmountCollected += 1;
                Destroy(gameObject);
                // Guards against repeat calls in the frame before Unity completes the destroy.
                isCollected = true;
            }
		}
		#endregion

	}

}
