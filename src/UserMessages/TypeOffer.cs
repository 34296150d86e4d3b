namespace UserMessages
{
    /// <summary>
    /// What an offer gives. Values run from zero without gaps: ControllerOfferEvents keys its
    /// counters by them, and registers the crime-level, car-repair and tank-repair offers under
    /// the keys 0, 1 and 2.
    /// </summary>
    public enum TypeOffer
    {
        RemoveCrimeLevel,
        RepairCar,
        RepairTank,
        FillHealth,
        FillArmor,
        FillAmmo,
        FillHpAndAmmo,
        GetTank,
        None,
    }
}
