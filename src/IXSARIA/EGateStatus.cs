/*
 * Gate statuses; Active is 0 and so the default, followed by Broken, then Inactive.
 */
namespace IXSARIA
{
	public enum EGateStatus
	{
		Active = 0,
		Broken,
		Inactive
	}
}
