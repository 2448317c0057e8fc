using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// The in-game camera rig: it stays behind and above Target, looking ahead of it. Running, it
	/// keeps near the middle of the track and follows the lane changes only by LaneFollow; Free
	/// (the runner free from the lanes), it follows the target wherever it goes.
	/// </summary>
	public class CameraFollow : MonoBehaviour
	{
		public enum CamModeEnum
		{
			Running,
			Free
		}

		public Transform Target;
		public CamModeEnum CamMode = CamModeEnum.Running;

		public Vector3 Offset = new Vector3(0f, 4f, -7f);
		public float LookAhead = 6f;
		[Range(0f, 1f)]
		public float LaneFollow = 0.5f;
		public float Damping = 0.1f;

		private Vector3 velocity;

		private void LateUpdate()
		{
			if (Target == null)
			{
				return;
			}

			Vector3 focus = Target.position;
			Runner runner = Target.GetComponent<Runner>();
			if (CamMode == CamModeEnum.Running && runner != null && runner.CurrentModule != null)
			{
				// Across the track only: the track's middle point, lifted to the runner's height.
				Vector3 middle = runner.CameraTarget;
				Vector3 across = Target.right * Vector3.Dot(Target.position - middle, Target.right);
				focus = Target.position - across * (1f - LaneFollow);
			}

			Vector3 wanted = focus + Target.rotation * Offset;
			transform.position = Vector3.SmoothDamp(transform.position, wanted, ref velocity, Damping);
			Vector3 look = focus + Target.forward * LookAhead - transform.position;
			if (look != Vector3.zero)
			{
				transform.rotation = Quaternion.LookRotation(look, Vector3.up);
			}
		}
	}
}
