namespace House
{
    /// <summary>
    /// An item kept in the house: its model, its status, and putting it to use.
    /// </summary>
    public interface IHouseModel
    {
        Model GetModel { get; }

        StatusModelHouse GetStatus();

        /// <summary>
        /// Whether Select(state) would act; state tells whether the item can be used now.
        /// </summary>
        bool CanSelect(bool state);

        bool Select(bool state);
    }
}
