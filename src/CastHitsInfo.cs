using UnityEngine;

/// <summary>
/// Results of a sphere cast: the first Count entries of Hits, in no order. A capacity below zero
/// takes every hit; otherwise at most capacity hits are kept in a reused buffer.
/// </summary>
public class CastHitsInfo
{
    public RaycastHit[] Hits;
    public int Count;
    private readonly bool m_AllHits;

    public CastHitsInfo(int capacity)
    {
        m_AllHits = capacity < 0;
        Hits = new RaycastHit[m_AllHits ? 0 : capacity];
    }

    public void Cast(PhysicsCastData data)
    {
        if (m_AllHits)
        {
            Hits = Physics.SphereCastAll(data.Position1, data.Radius, data.Direction, data.Distance,
                Physics.DefaultRaycastLayers, data.QueryTrigger);
            Count = Hits.Length;
        }
        else
        {
            Count = Physics.SphereCastNonAlloc(data.Position1, data.Radius, data.Direction, Hits, data.Distance,
                Physics.DefaultRaycastLayers, data.QueryTrigger);
        }
    }
}
