/*
 * Visited state of a calendar day; the default value 0 is Unvisited.
 */
namespace IXSARIA
{
	public enum ECalendarDayVisitedState
	{
		Unvisited	= 0,
		Visited,
		Wait_Visited
	}
}
