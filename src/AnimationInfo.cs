/*
 * Pairs an animation name and override state with a clip; the only step with any effect is
 * renaming the clip to the stored name.
 */
using Gameplay.Character.Player.Animations;
using UnityEngine;

[System.Serializable]
public struct AnimationInfo
{
    public string                   Name;
    public StateOverrideAnimation   State;
    public AnimationClip            Clip;

    public void SaveEditorClipName()
    {
    }

    public void ChangeEditorToGameClipName()
    {
        // A clip left empty is skipped.
        if (Clip != null)
        {
            // The rename is made on the clip object itself, so every reference to that clip sees
            // the new name.
            Clip.name = Name;
        }
    }

    public void ChangeGameToEditorClipName()
    {
    }
}
