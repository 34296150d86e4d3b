namespace House
{
    /// <summary>
    /// One section of the house (weapons, clothes, vehicles) as the house window sees it.
    /// </summary>
    public interface IHouseElement
    {
        bool IsAvailable { get; }

        HouseElementType GetHouseType();

        IHouseModel GetHouseModel(int category, int id, int add_ID);

        string StatusMessage(StatusModelHouse status);
    }
}
