namespace IXSARIA
{
    /// <summary>
    /// Something the player can use.
    /// </summary>
    public interface IUsable
    {
    }
}
