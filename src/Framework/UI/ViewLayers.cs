namespace Framework.UI {

	/// <summary>
	/// The layers views are shown in, from the bottom up: a view of a later layer is drawn over
	/// the views of the earlier ones.
	/// </summary>
	public enum ViewLayers {
		Back,
		Main,
		Prompt,
		Modal
	}
}
