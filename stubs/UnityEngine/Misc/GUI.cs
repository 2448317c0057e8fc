// Stand-in for UnityEngine's immediate-mode GUI, Gizmos and TextAnchor: OnGUI and OnDrawGizmos are never called here, and nothing is drawn.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, MiddleCenter }

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		// Nothing is shown, so nothing is clicked.
		public static bool Button(Rect position, string text) => false;
		// Nothing is typed into it: the text stays (cut to maxLength).
		public static string TextField(Rect position, string text, int maxLength) =>
			text != null && maxLength >= 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
	}
}
