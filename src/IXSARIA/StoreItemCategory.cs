/// <summary>
/// The shelf a store item is sold on.
/// </summary>
public enum StoreItemCategory
{
    REVIVES,
    RESURRECTION,
    BLIND_BAG_PACKS
}
