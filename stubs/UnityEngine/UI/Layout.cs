// Stand-in for UnityEngine.UI's layout components and canvas scaler: plain holders (no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : UIBehaviour
	{
		public TextAnchor childAlignment { get; set; }
	}

	// -1 means "not set", as in Unity.
	public class LayoutElement : UIBehaviour
	{
		public float preferredHeight { get; set; } = -1f;
	}

	public class CanvasScaler : UIBehaviour { }
}
