using System;

namespace GridBasedRunner
{
	/// <summary>
	/// A cell of a pattern's grid: X the lane, Y the height, Z the row. A value type, so a copy
	/// taken from the runner moves on its own.
	/// </summary>
	[Serializable]
	public struct IntVector3
	{
		public int X;
		public int Y;
		public int Z;

		public static readonly IntVector3 forward = new IntVector3(0, 0, 1);
		public static readonly IntVector3 left = new IntVector3(-1, 0, 0);
		public static readonly IntVector3 right = new IntVector3(1, 0, 0);

		public IntVector3(int x, int y, int z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static IntVector3 operator +(IntVector3 a, IntVector3 b)
		{
			return new IntVector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}
	}
}
