/*
 * Wraps a version string in a struct that converts implicitly back to string.
 */
namespace IXSARIA
{
	public struct GameVersion
	{
		private readonly string version;
		
		public GameVersion(string version)
		{
			this.version = version;
		}

		public static implicit operator string(GameVersion obj)
		{
			return obj.version;
		}
	}
}
