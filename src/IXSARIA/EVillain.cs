/*
 * Villains from NONE at 0; COUNT is 7, one past MR_FREEZE.
 */
namespace IXSARIA
{
	public enum EVillain {

		NONE = 0,
		JOKER,
		LEX_LUTHOR,
		DARKSEID,
		HARLEY,
		MONGUL,
		MR_FREEZE,

		COUNT
	};
}
