// Stand-in for UnityEngine's Material and Shader: named properties kept for real; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

		// Shaders are built in; any name gives a shader of that name.
		public static Shader Find(string name) => new Shader { name = name };

		public static void SetGlobalFloat(string name, float value) => globalFloats[name] = value;
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }

		// A copy with the same shader and property values.
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		public void SetFloat(string name, float value) => floats[name] = value;
		public void SetColor(string name, Color value) => colors[name] = value;
		// Color properties start white, as the shaders declare them.
		public Color GetColor(string name) => colors.TryGetValue(name, out var v) ? v : Color.white;
		public void SetTexture(string name, Texture value) => textures[name] = value;
		public Texture GetTexture(string name) => textures.TryGetValue(name, out var v) ? v : null;
	}
}
