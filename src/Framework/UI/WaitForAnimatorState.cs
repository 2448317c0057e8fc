using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.UI {

	/// <summary>
	/// Walked with foreach in a coroutine, yields frame after frame until the animator is in the
	/// named state on that layer.
	/// </summary>
	public class WaitForAnimatorState : IEnumerable<object> {

		readonly Animator animator;
		readonly string stateName;
		readonly int layer;

		public WaitForAnimatorState(Animator animator, string stateName, int layer = 0) {
			this.animator = animator;
			this.stateName = stateName;
			this.layer = layer;
		}

		public IEnumerator<object> GetEnumerator() {
			while (!animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName)) {
				yield return null;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
