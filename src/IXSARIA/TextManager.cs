using Framework;
using Framework.Localization;

namespace IXSARIA
{
	/// <summary>
	/// The texts of the alerts that GenericAlertScreen shows for its canned messages and buttons.
	/// </summary>
	public class TextManager : Manager<TextManager>
	{
		public TextID confirmTextID;
		public TextID okTextID;
		public TextID leavingAppTitle;
		public TextID leavingAppDesc;
		public TextID networkUnavailableTitle;
		public TextID networkUnavailableDesc;
		public TextID unavailableContentTitle;
		public TextID unavailableContentDesc;
	}
}
