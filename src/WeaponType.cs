/// <summary>
/// Weapon kinds Revolver 0, Uzi 1, M4 2, Shotgun 3; NftType lists Shotgun before M4.
/// </summary>
public enum WeaponType
{
    Revolver,
    Uzi,
    M4,
    Shotgun
}
