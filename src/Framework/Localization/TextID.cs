using System;

namespace Framework.Localization
{
	/// <summary>
	/// Names a text by its bundle and id; it reads as that text in the current locale.
	/// </summary>
	[Serializable]
	public class TextID
	{
		public string bundleID;
		public string id;

		public override string ToString()
		{
			return LocalizationManager.GetText(bundleID, id);
		}

		public static implicit operator string(TextID textID)
		{
			return textID == null ? null : textID.ToString();
		}
	}
}
