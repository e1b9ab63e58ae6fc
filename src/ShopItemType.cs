/// <summary>
/// Shop item categories. Weapon's name plus an id makes Weapon.PrefKey.
/// </summary>
public enum ShopItemType
{
    Player,
    Weapon,
    PowerUp,
    SpecialBundle
}
