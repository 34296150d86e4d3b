/// <summary>
/// Mutable pair of an ID and a value that is reused through pools. Set and Clear both return the
/// same node, so calls can be chained.
/// </summary>
public class NodeByID<T>
{
    public int ID;
    public T Value;

    public NodeByID() { }

    public NodeByID<T> Set(int id, T value)
    {
        ID = id;
        Value = value;
        return this;
    }

    public NodeByID<T> Clear()
    {
        ID = 0;
        Value = default(T);
        return this;
    }
}
