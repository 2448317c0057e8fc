/*
 * Carries the newspaper asset to show and the audio tag that NewspaperScreen plays when it opens.
 */
using Framework.UI;
using Framework.Core;
using Framework.Audio;

namespace IXSARIA
{
	public class NewspaperViewInfo : IViewInfo
	{
		public NewspaperData newspaperData;
		public AudioTag audio;

		public NewspaperViewInfo(NewspaperData data, AudioTag audio)
		{
			newspaperData = data;
			this.audio = audio;
		}
	}
}
