/*
 * Holds a bubble's main and triangle transforms plus the reference screen size; Bubble.SetUp fills
 * it from JSON.
 */
using UnityEngine;

namespace Bubble
{
    public class BubbleSaver
    {
        public Vector3 MainPosition;
        public Quaternion MainRotation;
        public Vector3 MainScale;

        public Vector3 TriPosition;
        public Quaternion TriRotation;
        public Vector3 TriScale;

        //Screen Full HD
        public float SWidth;
        public float SHeight;
    }
}
