using Framework.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Framework.UI {

	/// <summary>
	/// A button: while it is interactable, a click plays its sound and runs its onClick listeners.
	/// </summary>
	public class UButton : MonoBehaviour, IPointerClickHandler {

		public UnityEvent onClick = new UnityEvent();

		public bool interactable = true;

		/// <summary>
		/// The sound of a click; NONE plays nothing.
		/// </summary>
		public AudioTag audioToPlayOnClick = AudioTag.SFX_BTN_GENERIC;

		public bool Interactable {
			get { return interactable; }
			set { interactable = value; }
		}

		protected virtual void Awake() {
		}

		public virtual void OnPointerClick(PointerEventData eventData) {
			if (!interactable) {
				return;
			}

			if (audioToPlayOnClick != AudioTag.NONE) {
				AudioManager.Play(audioToPlayOnClick);
			}
			onClick.Invoke();
		}
	}
}
