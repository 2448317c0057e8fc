/*
 * Marker component that records the transform of the spawner that created this object.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration
{
	public class LsysSpawned : MonoBehaviour
	{
		public Transform ParentTo;
	}
}
