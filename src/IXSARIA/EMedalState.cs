namespace IXSARIA
{
	/// <summary>
	/// Inactive is zero, so an unset medal state shows greyed out.
	/// </summary>
	public enum EMedalState
	{
		Inactive = 0,		//	greyed out
		On,					//	idle state
		Selected,
	}
}
