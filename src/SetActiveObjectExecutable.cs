/*
 * Toggles this game object's own active state on each Execute.
 */
using UnityEngine;
public class SetActiveObjectExecutable : Executable
{
    public override void Execute()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
