/// <summary>
/// The item catalogues, built on first use.
/// </summary>
public static class StaticDataObjects
{
    public static readonly WeaponStaticData Weapons = new WeaponStaticData();
    public static readonly ClothStaticData Clothes = new ClothStaticData();
    public static readonly CarStaticData Cars = new CarStaticData();
    public static readonly MotoStaticData Moto = new MotoStaticData();
}
