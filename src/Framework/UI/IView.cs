namespace Framework.UI {

	/// <summary>
	/// A screen shown by the UIManager, as its events hand it to listeners.
	/// </summary>
	public interface IView {
	}
}
