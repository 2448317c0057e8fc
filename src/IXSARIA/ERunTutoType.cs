/*
 * Run tutorial types; Count is 5, one past Target, which equals the number of members before it.
 */
namespace IXSARIA
{
	public enum ERunTutoType
	{
		None	= 0,
		Common,
		Hoops,
		Defuse,
		Target,
		Count
	}
}
