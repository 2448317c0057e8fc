// Stand-in for UnityEngine's Renderer, MeshRenderer and MeshFilter: they hold their materials and meshes.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		[System.NonSerialized] bool ownMaterials;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get => shared.Length > 0 ? shared[0] : null;
			set { shared = new[] { value }; ownMaterials = false; }
		}

		public Material[] sharedMaterials
		{
			get => (Material[])shared.Clone();
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); ownMaterials = false; }
		}

		// As in Unity, reading material(s) gives this renderer its own copies of the shared materials first
		// (a renderer with none gets a blank one, as missing art is a blank placeholder here).
		public Material material
		{
			get { OwnMaterials(); return sharedMaterial; }
			set => sharedMaterial = value;
		}

		void OwnMaterials()
		{
			if (ownMaterials) return;
			if (shared.Length == 0) shared = new[] { new Material() };
			for (int i = 0; i < shared.Length; i++)
				if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
			ownMaterials = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}
}
