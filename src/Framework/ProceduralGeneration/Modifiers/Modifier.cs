/*
 * Base component for one mesh modifier step; Modify edits the shared buffers in place and does
 * nothing by default.
 */
using System;
using UnityEngine;

namespace Framework.ProceduralGeneration.Modifiers
{
	[Serializable]
	public abstract class Modifier : MonoBehaviour
	{
		public string Name;

		public Texture Icon;

		public bool Enable { get; set; }

		public bool EditorFolded { get; set; }

		public virtual void Modify(ref ModifiableMesh modifiableMesh)
		{
		}
	}
}
