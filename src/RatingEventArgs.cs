/*
 * Carries one crime-rating amount, which OnStarRating adds to the rating.
 */
using System;

public class RatingEventArgs : EventArgs
{
    public RatingEventArgs(int rating)
    {
        Rating = rating;
    }
    public int Rating { get; set; }
}
