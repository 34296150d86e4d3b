/*
 * Extension helpers that create an empty, named child GameObject under a transform, either
 * directly or under a humanoid bone taken from an Animator.
 */
using UnityEngine;

public static class CreateObjectExtension
{
    public static void SetObjectOnBone(this Animator anim, string _name, HumanBodyBones bone, Vector3 localPos = new Vector3(), bool ignoreDublicate = true)
    {
        if (_name == null)
            return;

        var tf = anim.GetBoneTransform(bone);
        if (tf == null)
            return;

        // With ignoreDublicate true a child is always created, even if one by that name exists.
        // With false, it is created only when FindTF returns null for the name.
        if ( ignoreDublicate || tf.FindTF(_name, false) == null)
            CreateChild(tf, _name, localPos);
    }

    public static Transform CreateChild(this Transform tf, string _name, Vector3 localPos = new Vector3())
    {
        var newTf = new GameObject(_name).transform;
        // SetParent keeps the world position, but the next line overwrites the local position
        // anyway, so the result is the same as parenting locally.
        newTf.SetParent(tf, true);
        newTf.localPosition = localPos;
        return newTf;
    }
}
