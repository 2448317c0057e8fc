namespace Framework.Camera
{
    /// <summary>
    /// One of the three axes.
    /// </summary>
    public enum Axis
    {
        X,
        Y,
        Z
    }
}
