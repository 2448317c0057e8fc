/*
 * Carries the chapter that a mission-selection view should open on.
 */
using Framework.UI;

namespace IXSARIA
{
	public class MissionSelectionInfo : IViewInfo
	{
		public ChapterGeneralInfo chapter;

		public MissionSelectionInfo(ChapterGeneralInfo chapter)
		{
			this.chapter = chapter;
		}
	}
}
