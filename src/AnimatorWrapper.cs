using System;
using System.Collections.Generic;
using Gameplay.Character.Player.Animations;
using UnityEngine;

/// <summary>
/// Sits beside the Animator. It hands the animator's state events (start, end and exit of a state,
/// with the event id) on to its listeners, and keeps the clips that replace the clips of override
/// states: AddOverrideAnim queues a clip for its state and OverrideAnim puts the queue in force.
/// </summary>
public class AnimatorWrapper : MonoBehaviour
{
    public event Action<int> AnimStart;
    public event Action<int> AnimEnd;
    public event Action<int> AnimExit;

    private Animator anim;
    private readonly Dictionary<StateOverrideAnimation, AnimationClip> queued = new Dictionary<StateOverrideAnimation, AnimationClip>();
    private readonly Dictionary<StateOverrideAnimation, AnimationClip> overrides = new Dictionary<StateOverrideAnimation, AnimationClip>();

    public Animator Anim
    {
        get
        {
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }
            return anim;
        }
    }

    public void OnAnimationStart(int id)
    {
        if (AnimStart != null)
        {
            AnimStart(id);
        }
    }

    public void OnAnimationEnd(int id)
    {
        if (AnimEnd != null)
        {
            AnimEnd(id);
        }
    }

    public void OnAnimationExit(int id)
    {
        if (AnimExit != null)
        {
            AnimExit(id);
        }
    }

    /// <summary>
    /// A later clip for the same state replaces the queued one.
    /// </summary>
    public void AddOverrideAnim(AnimationInfo info)
    {
        queued[info.State] = info.Clip;
    }

    public void AddOverrideAnim(AnimationInfo[] infos)
    {
        for (int i = 0; i < infos.Length; i++)
        {
            AddOverrideAnim(infos[i]);
        }
    }

    /// <summary>
    /// States not in the queue keep the clip they had.
    /// </summary>
    public void OverrideAnim()
    {
        foreach (var pair in queued)
        {
            overrides[pair.Key] = pair.Value;
        }
        queued.Clear();
    }
}
