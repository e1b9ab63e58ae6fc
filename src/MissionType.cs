/// <summary>
/// Kinds of mission progress. CharacterStep reports Run in whole distance units.
/// </summary>
public enum MissionType
{
    Kill,
    Shoot,
    ClearWave,
    DealDamage,
    Run,
    PickUpWeapon,
    Headshot
}
