/*
 * Plain data holders: one pairs a clip with its settings and a play position, the other bundles a
 * pooled audio source with lifetime fields.
 */
using UnityEngine;


public class AudioSourceInfo
{
    public AudioClip Clip;
    public AudioData SettingsSource;
    public Vector3 Pos;
}

public class AudioSourceData
{
    public Transform TF;
    public GameObject GO;
    public AudioSource AS;
    public ObjectsPool<AudioSourceData> pool;
    public float LifeTime;
    public float CurLifeTime;
    public bool UnscaleTime;
    public bool IsPool;
    public bool UnLimit;
    public int ID;
}
