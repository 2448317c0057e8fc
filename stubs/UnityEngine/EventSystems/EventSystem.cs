// Stand-in for UnityEngine.EventSystems: UIBehaviour, the pointer event data and the pointer handler interfaces.

namespace UnityEngine.EventSystems
{
	// The base of the UI components: the lifecycle messages are virtual so that derived classes override them.
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class PointerEventData
	{
		public enum InputButton { Left = 0 }

		public Vector2 position { get; set; }
		public InputButton button { get; set; }
		public Camera pressEventCamera { get; set; }
	}

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
