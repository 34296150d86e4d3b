namespace House
{
    /// <summary>
    /// Section of the house; also the index of its tab button in the house window.
    /// </summary>
    public enum HouseElementType
    {
        Weapons,
        Clothes,
        Vehicles,
    }
}
