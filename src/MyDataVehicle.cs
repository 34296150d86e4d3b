/// <summary>
/// Holds vehicle stats and the per-category data that displays them. Each info object has health,
/// speed and control. A category keeps a maximum info and its items, and ViewStats turns an item
/// into three named Stats, each the item's value divided by the maximum, with 0 wherever the
/// maximum is not positive. The car and bike types only fix the generic parameter.
/// </summary>
public class VehicleStatsData<T> : TemplateData<T> where T : VehicleStatsInfo
{
    public VehicleStatsData(int id, T maxStats, T[] items) : base(id, maxStats, items)
    {
    }
    public string[] StatsName { get; set; }

    public override Stats[] ViewStats(T typeWI)
    {
        // StatsName must be set, with at least three entries, before ViewStats is called.
        string[] Stat = StatsName;
        return new Stats[]
        {
            new Stats(){ Name=Stat[0], Value=MaxStats.MaxHealth>0?typeWI.MaxHealth/MaxStats.MaxHealth:0 },
            new Stats(){ Name=Stat[1], Value=MaxStats.MaxSpeed>0?typeWI.MaxSpeed/MaxStats.MaxSpeed:0 },
            new Stats(){ Name=Stat[2], Value=MaxStats.MaxControl>0?typeWI.MaxControl/MaxStats.MaxControl:0 },
        };
    }
}
public class CarStatsData : VehicleStatsData<CarStatsInfo>
{
    public CarStatsData(int id, CarStatsInfo maxStats, CarStatsInfo[] items) : base(id, maxStats, items)
    {
    }
}
public class MotoStatsData : VehicleStatsData<MotoStatsInfo>
{
    public MotoStatsData(int id, MotoStatsInfo maxStats, MotoStatsInfo[] items) : base(id, maxStats, items)
    {
    }
}

public class VehicleStatsInfo : IdentifierClass
{
    public float MaxHealth = 500f;
    public float MaxSpeed = 100f;
    public float MaxControl = 1f;

    public VehicleStatsInfo(float health, float speed, float control, int id = int.MinValue)
    {
        ID = id;
        Type = int.MinValue;
        MaxHealth = health;
        MaxSpeed = speed;
        MaxControl = control;
    }

    /// <summary>
    /// This constructor replaces the field initializers with 100, 100 and 0.5; the other one takes
    /// all three values from its arguments.
    /// </summary>
    public VehicleStatsInfo()
    {
        ID = int.MinValue;
        Type = int.MinValue;
        MaxHealth = 100;
        MaxSpeed = 100;
        MaxControl = 0.5f;
    }
}

public class CarStatsInfo : VehicleStatsInfo
{
    public CarStatsInfo(float health, float speed, float control, int id = int.MinValue) : base(health, speed, control, id)
    {
    }
}
public class MotoStatsInfo : VehicleStatsInfo
{
    public MotoStatsInfo(float health, float speed, float control, int id = int.MinValue) : base(health, speed, control, id)
    {
    }
}
