using System;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// What stands on one module: a grid of Width lanes, Height heights and Length rows, each cell
	/// GridSizeWidth x GridSizeHeight x GridSizeDepth world units, holding the pickups and
	/// obstacles placed as children with a SplineCoordinate. The items register themselves in
	/// GPIs when they start.
	/// </summary>
	public class Pattern : MonoBehaviour
	{
		public int Width = 3;
		public int Height = 4;
		public int Length = 75;

		public float GridSizeWidth = 2f;
		public float GridSizeHeight = 1f;
		public float GridSizeDepth = 2f;

		/// <summary>
		/// The module this pattern is laid on, set by LevGen.
		/// </summary>
		[NonSerialized]
		public Module Module;

		private RunnerGPI[,,] gpis;

		/// <summary>
		/// Indexed [lane, height, row].
		/// </summary>
		public RunnerGPI[,,] GPIs
		{
			get
			{
				if (gpis == null)
				{
					gpis = new RunnerGPI[Width, Height, Length];
				}
				return gpis;
			}
		}

		public RunnerGPI GetGpiAtCoord(IntVector3 coord)
		{
			return GetGpiAtCoord(coord.X, coord.Y, coord.Z);
		}

		/// <summary>
		/// Null outside the grid.
		/// </summary>
		public RunnerGPI GetGpiAtCoord(int x, int y, int z)
		{
			if (!IsInGrid(x, y, z))
			{
				return null;
			}
			return GPIs[x, y, z];
		}

		public void RemoveGpi(IntVector3 coord)
		{
			if (IsInGrid(coord.X, coord.Y, coord.Z))
			{
				GPIs[coord.X, coord.Y, coord.Z] = null;
			}
		}

		/// <summary>
		/// True when the lane holds, at this row, the top of an obstacle the runner can stand on:
		/// one on the ground at this row or a few rows before whose VolumeLength reaches it.
		/// </summary>
		public bool isVolumeAtCoord(IntVector3 coord)
		{
			if (coord.X < 0 || coord.X >= Width || coord.Z < 0 || coord.Z >= Length)
			{
				return false;
			}
			for (int z = coord.Z; z >= 0; z--)
			{
				Obstacle obstacle = GPIs[coord.X, 0, z] as Obstacle;
				if (obstacle != null && obstacle.VolumeLength > coord.Z - z)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsInGrid(int x, int y, int z)
		{
			return x >= 0 && x < Width && y >= 0 && y < Height && z >= 0 && z < Length;
		}
	}
}
