// Stand-in for UnityEngine's Camera and CameraClearFlags: it keeps its settings; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public float depth { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];

		// The older names of fieldOfView and nearClipPlane.
		public float fov { get => fieldOfView; set => fieldOfView = value; }
		public float near { get => nearClipPlane; set => nearClipPlane = value; }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main =>
			Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

		// Nothing is drawn here.
		public void Render() { }
	}
}
