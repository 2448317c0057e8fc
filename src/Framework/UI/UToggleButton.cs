using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Framework.UI {

	/// <summary>
	/// A button that switches between an on and an off look: positionOn is shown while it is on,
	/// positionOff while it is off. A click switches it, raises toggleEvent with the new state,
	/// then runs the onClick listeners.
	/// </summary>
	public class UToggleButton : UButton {

		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public GameObject positionOn;
		public GameObject positionOff;

		public bool toggleState;

		public ToggleEvent toggleEvent = new ToggleEvent();

		/// <summary>
		/// When set, a click that switches the button also makes it non-interactable.
		/// </summary>
		public bool disabledOnTransition;

		/// <summary>
		/// Sets the state the button starts in, in place of off.
		/// </summary>
		public bool overrideDefaultState {
			set {
				toggleState = value;
				ChangeState();
			}
		}

		void Start() {
			ChangeState();
		}

		/// <summary>
		/// Shows the look of the current toggleState.
		/// </summary>
		public void ChangeState() {
			positionOn.SetActive(toggleState);
			positionOff.SetActive(!toggleState);
		}

		/// <summary>
		/// Switches the state, shows it and raises toggleEvent with it.
		/// </summary>
		public void ToggleFunction() {
			toggleState = !toggleState;
			ChangeState();
			toggleEvent.Invoke(toggleState);
		}

		public override void OnPointerClick(PointerEventData eventData) {
			if (!interactable) {
				return;
			}

			ToggleFunction();
			base.OnPointerClick(eventData);
			if (disabledOnTransition) {
				interactable = false;
			}
		}
	}
}
