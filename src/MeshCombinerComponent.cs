/*
 * Component whose Start method is empty, so attaching it has no effect.
 */
using Framework.ProceduralGeneration;
using UnityEngine;

public class MeshCombinerComponent : MonoBehaviour
{
	private void Start()
	{
	}
}
