using System.Collections;
using UnityEngine;

namespace Framework.UI {

	/// <summary>
	/// The base of every screen. The UIManager creates it, calls Init with the info it was shown
	/// with, then runs Load and Intro; CloseView runs Outro before Destroy, ForceClose goes
	/// straight to Destroy. A view draws on its own canvas and plays its intro and outro on the
	/// animator of its own object, both put there by the UIManager.
	/// </summary>
	public class View : MonoBehaviour, IView {

		protected Animator animator {
			get { return GetComponent<Animator>(); }
		}

		public virtual void Init(IViewInfo viewInfo) {
		}

		/// <summary>
		/// A view switched on inside another one (a panel of it) is not shown by the UIManager: it
		/// plays its intro as it is switched on, and CloseView switches it off.
		/// </summary>
		public bool IsPanel {
			get { return transform.parent != null && transform.parent.GetComponentInParent<View>() != null; }
		}

		void OnEnable() {
			if (IsPanel) StartCoroutine(Intro());
		}

		public virtual void Start() {
		}

		/// <summary>
		/// Runs after Init, before the intro: the view counts as shown only once both are done.
		/// </summary>
		public virtual IEnumerator Load() {
			yield break;
		}

		/// <summary>
		/// The animator enters the view's opening state by itself, so there is nothing to wait for
		/// here; a view that waits for its own states overrides this.
		/// </summary>
		public virtual IEnumerator Intro() {
			yield break;
		}

		public virtual IEnumerator Outro() {
			yield break;
		}

		public virtual void Destroy() {
			Destroy(gameObject);
		}

		/// <summary>
		/// A view destroyed by its own doing (its animator's closing state) is taken off the screen too.
		/// </summary>
		public virtual void OnDestroy() {
			if (UIManager.Instance != null) {
				UIManager.ForceClose(this);
			}
		}
	}
}
