// Stand-in for the traffic system asset's manager TSMainManager (third-party); not its code: it holds the lanes of the scene.
using UnityEngine;

public class TSMainManager : MonoBehaviour
{
    public static TSMainManager Instance;

    public TSLaneInfo[] lanes = new TSLaneInfo[0];

    public int CountLanes { get { return lanes.Length; } }

    void Awake()
    {
        Instance = this;
    }
}
