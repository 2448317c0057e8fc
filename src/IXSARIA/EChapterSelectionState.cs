/*
 * Three chapter selection states, with ModeSelection as the default value 0.
 */
namespace IXSARIA
{
	public enum EChapterSelectionState {
		ModeSelection,
		Story,
		Endless
	}
}
