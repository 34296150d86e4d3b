/*
 * Shared helpers: one System.Random for the whole game, and destroying every child of a given
 * GameObject.
 */
using UnityEngine;

public static class MasterScript
{
    public static readonly System.Random rand = new System.Random();

    public static void DestroyAllChildrens(GameObject go)
    {
        Transform tf = go.transform;
        for (int i = tf.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(tf.GetChild(i).gameObject);
        }
    }
}
