namespace Tutorial
{
    /// <summary>
    /// Tutorial hint panels, in the order the first tutorial scene shows them from index 0.
    /// </summary>
    public enum TypeTutorPanel
    {
        Attack,
        Move,
        SeatVehicle,
        ControlVehicle
    }
}
