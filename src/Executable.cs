/*
 * Base for scene components that perform one action when Execute is called.
 */
using UnityEngine;

public abstract class Executable : MonoBehaviour
{
    public abstract void Execute();
}
