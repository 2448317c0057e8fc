using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Framework.UI {

	/// <summary>
	/// Shows and closes the game's views. Each layer is a child object of this one, named after the
	/// layer, and each view an object named after its type under its layer's object. Showing a Main
	/// view closes the Main views shown before it; the other layers stack their views.
	/// </summary>
	public class UIManager : Manager<UIManager> {

		class ShownView {
			public View view;
			public ViewLayers layer;
			public IViewInfo viewInfo;
			public bool closing;
			public Coroutine appear;
			public Coroutine outro;
		}

		/// <summary>
		/// Raised as soon as a view exists, before its Init.
		/// </summary>
		public static event Action<IView> OnViewLoaded;

		/// <summary>
		/// Raised when a view's Load and Intro are over, at the soonest on the frame after ShowView.
		/// </summary>
		public static event Action<IView, IViewInfo> OnShowedView;

		/// <summary>
		/// Raised once a view is off the screen, with the info it was shown with.
		/// </summary>
		public static event Action<IView, IViewInfo> OnClosedView;

		// The shown views, oldest first; a closing view stays here until its outro is over.
		readonly List<ShownView> views = new List<ShownView>();
		readonly Dictionary<ViewLayers, Transform> layers = new Dictionary<ViewLayers, Transform>();

		protected override void Awake() {
			base.Awake();
			foreach (ViewLayers layer in Enum.GetValues(typeof(ViewLayers))) {
				GameObject layerObject = new GameObject(layer.ToString());
				layerObject.transform.SetParent(transform, false);
				layers[layer] = layerObject.transform;
			}
		}

		/// <summary>
		/// A screen more than twice as tall as it is wide: the layouts then make room at the top.
		/// </summary>
		public static bool isTallLayout {
			get { return Screen.height > 2 * Screen.width; }
		}

		public static bool PromptOnScreen {
			get { return Instance.views.Exists(shown => shown.layer == ViewLayers.Prompt && shown.view != null); }
		}

		/// <summary>
		/// The views on screen, the top one first: the top layer first and, in a layer, the last
		/// shown first.
		/// </summary>
		public static IEnumerable<View> ShownViews {
			get {
				return Enumerable.Reverse(Instance.views).OrderByDescending(shown => shown.layer)
					.Where(shown => shown.view != null).Select(shown => shown.view).ToList();
			}
		}

		public static void ShowView<T>(ViewLayers layer, IViewInfo viewInfo = null) where T : View {
			ShowView(typeof(T), layer, viewInfo);
		}

		public static void ShowView(Type viewType, ViewLayers layer, IViewInfo viewInfo = null) {
			Instance.Show(viewType, layer, viewInfo);
		}

		/// <summary>
		/// The last shown view of that type (or of a type derived from it), or null.
		/// </summary>
		public static T GetInstance<T>() where T : View {
			return (T)GetInstance(typeof(T));
		}

		public static View GetInstance(Type viewType) {
			List<ShownView> views = Instance.views;
			for (int i = views.Count - 1; i >= 0; i--) {
				if (views[i].view != null && viewType.IsInstanceOfType(views[i].view)) {
					return views[i].view;
				}
			}
			return null;
		}

		/// <summary>
		/// Plays the view's outro, then takes it off; a panel (View.IsPanel) is switched off.
		/// </summary>
		public static void CloseView(View view) {
			if (view.IsPanel) view.gameObject.SetActive(false);
			else Instance.Close(Instance.Find(view));
		}

		/// <summary>
		/// Takes the view off at once, without its outro.
		/// </summary>
		public static void ForceClose(View view) {
			Instance.Remove(Instance.Find(view));
		}

		public static void CloseAllViewOfType<T>() where T : View {
			foreach (ShownView shown in Instance.views.FindAll(shown => shown.view is T)) {
				Instance.Close(shown);
			}
		}

		public static void ForceCloseAllViewOfLayer(ViewLayers layer) {
			foreach (ShownView shown in Instance.views.FindAll(shown => shown.layer == layer)) {
				Instance.Remove(shown);
			}
		}

		void Show(Type viewType, ViewLayers layer, IViewInfo viewInfo) {
			if (layer == ViewLayers.Main) {
				foreach (ShownView previous in views.FindAll(shown => shown.layer == ViewLayers.Main)) {
					Close(previous);
				}
			}

			// A view whose prefab ships in Resources (UI/<view type>) is made from it; any other is a
			// new object whose parts the serialized wiring makes.
			GameObject prefab = Resources.Load<GameObject>("UI/" + viewType.Name);
			GameObject viewObject = prefab != null ? Instantiate(prefab) : new GameObject(viewType.Name);
			viewObject.name = viewType.Name;
			viewObject.transform.SetParent(layers[layer], false);

			ShownView shown = new ShownView();
			shown.layer = layer;
			shown.viewInfo = viewInfo;
			shown.view = (View)(viewObject.GetComponent(viewType) ?? viewObject.AddComponent(viewType));
			// The view's own canvas and animator are added after the view, whose serialized parts
			// are made as it is added: no Animator or Canvas part is made under an object that
			// already has one.
			if (viewObject.GetComponent<Canvas>() == null) viewObject.AddComponent<Canvas>();
			if (viewObject.GetComponent<Animator>() == null) viewObject.AddComponent<Animator>();
			views.Add(shown);

			if (OnViewLoaded != null) {
				OnViewLoaded(shown.view);
			}
			shown.view.Init(viewInfo);

			if (!shown.closing) {
				shown.appear = shown.view.StartCoroutine(Appear(shown));
			}
		}

		IEnumerator Appear(ShownView shown) {
			// The code that asked for the view gets the rest of this frame to listen for it.
			yield return null;
			yield return shown.view.Load();
			yield return shown.view.Intro();

			shown.appear = null;
			if (OnShowedView != null) {
				OnShowedView(shown.view, shown.viewInfo);
			}
		}

		ShownView Find(View view) {
			return views.Find(shown => ReferenceEquals(shown.view, view));
		}

		void Close(ShownView shown) {
			if (shown == null || shown.closing) {
				return;
			}
			shown.closing = true;
			StopAppearing(shown);

			// An outro that has nothing to wait for takes the view off at once.
			IEnumerator outro = shown.view.Outro();
			if (outro.MoveNext()) {
				shown.outro = StartCoroutine(Disappear(shown, outro));
			}
			else {
				Remove(shown);
			}
		}

		IEnumerator Disappear(ShownView shown, IEnumerator outro) {
			do {
				yield return outro.Current;
			} while (outro.MoveNext());

			shown.outro = null;
			Remove(shown);
		}

		// A view that is taken off before it has appeared neither finishes its intro nor counts as shown.
		void StopAppearing(ShownView shown) {
			if (shown.appear != null && shown.view != null) {
				shown.view.StopCoroutine(shown.appear);
			}
			shown.appear = null;
		}

		void Remove(ShownView shown) {
			if (shown == null || !views.Remove(shown)) {
				return;
			}
			shown.closing = true;
			StopAppearing(shown);
			if (shown.outro != null) {
				StopCoroutine(shown.outro);
			}

			if (shown.view != null) {
				shown.view.Destroy();
			}
			if (OnClosedView != null) {
				OnClosedView(shown.view, shown.viewInfo);
			}
		}
	}
}
