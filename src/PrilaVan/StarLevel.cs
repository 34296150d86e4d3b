/*
 * Keeps a star count clamped between a minimum and a maximum that default to 0 and 5; changing
 * either bound re-clamps the current count.
 */
using UnityEngine;

namespace PrilaVan
{
    public class StarLevel
    {
        public const int DefaultStars = 5;
        public const int DefaultMin = 0;
        public const int DefaultMax = DefaultStars;

        private int m_Stars;
        private int m_FreezeMin;
        private int m_FreezeMax;

        public StarLevel() : this(DefaultMin) { }
        public StarLevel(int stars, int freezemin = DefaultMin, int freezemax = DefaultMax)
        {
            m_FreezeMin = freezemin;
            m_FreezeMax = freezemax;

            Stars = stars;
        }

        /// <summary>
        /// The re-clamp goes through Stars: with 4 stars, setting MaxStar to 2 leaves 2, and
        /// raising it again does not bring back 4.
        /// </summary>
        public int MinStar { set { if (m_FreezeMin != value) { m_FreezeMin = value; Stars = m_Stars; } } get { return m_FreezeMin; } }
        public int MaxStar { set { if (m_FreezeMax != value) { m_FreezeMax = value; Stars = m_Stars; } } get { return m_FreezeMax; } }

        public int Stars { set { m_Stars = Mathf.Clamp(value, m_FreezeMin, m_FreezeMax); } get { return m_Stars; } }

        /// <summary>
        /// Changes the instance in place and returns it, so ++ at 5 of 5 stays at 5.
        /// </summary>
        public static StarLevel operator ++(StarLevel star)
        {
            star.Stars++;

            return star;
        }
        public static StarLevel operator --(StarLevel star)
        {
            star.Stars--;

            return star;
        }

        public static implicit operator int(StarLevel star)
        {
            return star.m_Stars;
        }
    }
}
