/*
 * Carries one police-state notification: each Set method fills its values and raises the matching
 * Change flag, so a reader handles only the flagged parts.
 */
using System;

public class PoliceMiscEventArgs : EventArgs
{
    public bool ChangeBustedRating;
    public float BustedRating;
    public bool Busted;
    public bool ChangeCrimeRating;
    public int CurrentCrimeRating;
    public int MaxCrimeRatingForNextStar;
    public bool ChangeLevel;
    public int CrimeLevel;

    public void SetBusted(float rating, bool busted)
    {
        ChangeBustedRating = true;
        BustedRating = rating;
        Busted = busted;
    }

    public void SetCrimeRating(int current, int nextMax)
    {
        ChangeCrimeRating = true;
        CurrentCrimeRating = current;
        MaxCrimeRatingForNextStar = nextMax;
    }

    public void SetCrimeLevel(int level)
    {
        ChangeLevel = true;
        CrimeLevel = level;
    }

    /// <summary>
    /// Only the flags are cleared; the values stay from earlier changes, so they mean nothing
    /// unless their flag is set.
    /// </summary>
    public void Reset()
    {
        ChangeBustedRating = false;
        ChangeCrimeRating = false;
        ChangeLevel = false;
    }
}
