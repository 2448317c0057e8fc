// Stand-in for TextMesh Pro (TMPro): TMP_Text and its UI form keep their text; <link> tags are read into textInfo.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject { }

	public struct TMP_LinkInfo
	{
		public char[] linkID;
		internal string text;

		public string GetLinkText() => text ?? "";
	}

	public class TMP_TextInfo
	{
		public int linkCount;
		public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		static readonly Regex Link = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>", RegexOptions.Singleline);

		[SerializeField] protected string m_text = "";
		[System.NonSerialized] TMP_TextInfo m_textInfo;

		public virtual string text
		{
			get => m_text;
			set { m_text = value ?? ""; m_textInfo = null; }
		}

		// The links of the current text, in order, with their IDs and their shown text.
		public TMP_TextInfo textInfo
		{
			get
			{
				if (m_textInfo != null) return m_textInfo;
				var links = new List<TMP_LinkInfo>();
				foreach (Match m in Link.Matches(m_text))
					links.Add(new TMP_LinkInfo { linkID = m.Groups[1].Value.ToCharArray(), text = m.Groups[2].Value });
				return m_textInfo = new TMP_TextInfo { linkCount = links.Count, linkInfo = links.ToArray() };
			}
		}

		// Characters are not laid out here: each link of a text has a point of its own, off the screen, where a tap on
		// that link lands (the player's `tap` of a link's shown text).
		internal Vector2 LinkPoint(int index) => new Vector2(-1 - index, -1 - System.Math.Abs(GetInstanceID()));
	}

	public class TextMeshProUGUI : TMP_Text
	{
		public TMP_FontAsset fontSet;

		// Glyphs are not drawn here, so there is no font atlas to refresh.
		public void RefreshFontAsset() { }
	}

	public static class TMP_TextUtilities
	{
		// The index of the text's link under that point (see TMP_Text.LinkPoint), or -1, as Unity answers for a miss.
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			for (int i = 0; i < text.textInfo.linkCount; i++)
				if (text.LinkPoint(i) == (Vector2)position) return i;
			return -1;
		}
	}

	public static class TMPro_ExtensionMethods
	{
		// The characters up to the first '\0'.
		public static string ArrayToString(this char[] chars)
		{
			if (chars == null) return "";
			int end = System.Array.IndexOf(chars, '\0');
			return end < 0 ? new string(chars) : new string(chars, 0, end);
		}
	}
}
