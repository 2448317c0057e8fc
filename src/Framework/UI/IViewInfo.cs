namespace Framework.UI {

	/// <summary>
	/// What a view is shown with. The UIManager hands it to the view's Init and back to the
	/// listeners of OnShowedView and OnClosedView, so a view can leave its answer in it.
	/// </summary>
	public interface IViewInfo {
	}
}
