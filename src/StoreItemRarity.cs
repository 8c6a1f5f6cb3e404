/// <summary>
/// Pencil rarity, lowest first; indexes PNL_PencilSelect.rarityBanners and Game.rarityColors.
/// </summary>
public enum StoreItemRarity
{
    Newbie,
    Common,
    Rare,
    Epic,
    Legendary,
}
