using UnityEngine;

/// <summary>
/// An event raised by a component, with the component as its sender.
/// </summary>
public delegate void MonoBehaviourEventHandler<T>(MonoBehaviour sender, T args);
