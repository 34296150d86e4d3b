/// <summary>
/// Mob side of the player's economy: pays out the drops of killed mobs.
/// </summary>
public class McController : MonoSingleton<McController>
{
    /// <summary>
    /// Adds the drop's amount to the player's money or gems; other currencies and a missing
    /// player controller give nothing.
    /// </summary>
    public void PickUpDrop(McDropInfo drop)
    {
        if (drop == null || !MonoSingleton<PlayerController>.Can)
            return;

        switch (drop.Currency)
        {
            case CurrencyType.MONEY:
                MonoSingleton<PlayerController>.I.ControlCurrency.Money += drop.Count;
                break;
            case CurrencyType.GEMS:
                MonoSingleton<PlayerController>.I.ControlCurrency.Gems += drop.Count;
                break;
        }
    }
}
