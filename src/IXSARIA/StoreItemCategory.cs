/// <summary>
/// The shelf a store item is sold on.
/// </summary>
public enum StoreItemCategory
{
    REVIVES,
    BLIND_BAG_PACKS
}
