namespace IXSARIA
{
    /// <summary>
    /// The look of a blind bag: BlindBag picks the bag's texture by it. No kind is named in the
    /// code; the bags and their textures share the default one.
    /// </summary>
    public enum BlindBagType
    {
    }
}
