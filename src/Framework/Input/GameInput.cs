namespace Framework
{
	/// <summary>
	/// The moves a player asks of the runner.
	/// </summary>
	public enum GameInput
	{
		Up,
		Down,
		Left,
		Right,
		Tap
	}
}
