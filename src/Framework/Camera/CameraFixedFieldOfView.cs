/*
 * A field-of-view step that discards the incoming transform's field of view and puts the inspector
 * value in its place.
 */
using UnityEngine;

namespace Framework.Camera
{
	[AddComponentMenu("")]
	[Descriptor(Name = "Fixed Field of View")]
	public class CameraFixedFieldOfView : CameraFieldOfView
	{
		[Inspect, RangeValue(0, 360)]
		public float fieldOfView = 60f;
		
		public override CameraTransform Process(CameraTransform transform)
		{
			transform.fieldOfView = fieldOfView;
			return transform;
		}
	}
}
