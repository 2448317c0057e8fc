/*
 * Calendar day states; Normal is 0, so an unset value reads as Normal.
 */
namespace IXSARIA
{
	public enum ECalendarDayState
	{
		Normal = 0,
		Collected,
		Available,
		Lost,
	}
}
