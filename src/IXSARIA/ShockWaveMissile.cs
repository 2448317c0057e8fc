namespace IXSARIA
{
	/// <summary>
	/// The hero's shock wave: a missile sent along the grid from the runner's cell.
	/// </summary>
	public class ShockWaveMissile : GridBasedRunner.Missile
	{
	}
}
