/*
 * Base for inspector components that hand out a GameObject command, letting spawners hold commands
 * as serialized component arrays.
 */
using UnityEngine;

public abstract class IICommand : MonoBehaviour
{
    public abstract ICommand<GameObject> GetExecutor();
}
