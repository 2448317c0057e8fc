/*
 * Carries the chapter-selection state a view receives when it is opened.
 */
using Framework.UI;

namespace IXSARIA
{
	public class ChapterSelectionScreenInfo : IViewInfo
	{
		public EChapterSelectionState state;

		public ChapterSelectionScreenInfo(EChapterSelectionState state)
		{
			this.state = state;
		}

	}
}
