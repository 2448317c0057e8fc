namespace IXSARIA
{
    /// <summary>
    /// The group a bio is listed under. All lists every bio; the filter buttons pass the other
    /// groups as raw values.
    /// </summary>
    public enum BioFilter
    {
        All
    }
}
