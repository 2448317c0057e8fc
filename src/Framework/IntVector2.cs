using System;

namespace Framework
{
	/// <summary>
	/// A pair of whole numbers, such as a cell of a grid.
	/// </summary>
	[Serializable]
	public struct IntVector2
	{
		public int X;
		public int Y;

		public IntVector2(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
