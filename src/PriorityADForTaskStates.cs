/*
 * Maps task states to ad settings set in the Inspector. Init builds a lookup from the serialized
 * AdType array, and ChooseAd then shows an ad for a state when its entry is active. Init must run
 * before ChooseAd, since dict is only created there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Official name: PriorityADForTaskStates
[Serializable]
public class PriorityADForTaskStates
{
    private Dictionary<int, PriorityADForTaskStates.LocalValuePair> dict;

    [SerializeField]
    private PriorityADForTaskStates.LocalValuePair[] AdType;

    public void ChooseAd(int state)
    {
        PriorityADForTaskStates.LocalValuePair localValuePair;
        if (this.dict.TryGetValue(state, out localValuePair))
        {
            if (!localValuePair.Active)
            {
                return;
            }
            // Priority is passed as its integer value: Any is -1, Interstitial 0, Reward 1.
            AdGenerator.Static_ShowAnyAD(localValuePair.Force, (int)localValuePair.Priority, null);
        }
    }

    public void Init()
    {
        this.dict = new Dictionary<int, PriorityADForTaskStates.LocalValuePair>(this.AdType.Length);
        for (int i = 0; i < this.AdType.Length; i++)
        {
            // When states repeat, the first entry wins.
            if (!this.dict.ContainsKey((int)this.AdType[i].State))
            {
                this.dict.Add((int)this.AdType[i].State, this.AdType[i]);
            }
        }
        // AdType is released once the lookup exists, so calling Init again would throw on the null
        // array.
        this.AdType = null;
    }

    public enum TypeAD
    {
        Any = -1,
        Interstitial,
        Reward
    }

    [Serializable]
    protected class LocalValuePair
    {
        public TaskDefStates State;

        public PriorityADForTaskStates.TypeAD Priority;

        public bool Force;

        public bool Active = true;
    }
}
