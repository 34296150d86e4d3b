/*
 * Moves characters or transforms onto a target's position and rotation. TeleportOnSurface puts the
 * character on terrain found by raycasting down from above the target; TeleportFixed copies the
 * exact position. Both can deactivate the character's GameObject for the move and reactivate it
 * after. A null target only logs an error.
 */
using UnityEngine;

public static class CharacterExtensions
{
    public static void TeleportOnSurface(this CharacterInfo character, Transform target, bool gameObjectReactive = false, float heightForRaycast = 20f)
    {
        if (target == null)
        {
            Debug.LogError("Error");
            return;
        }

        if (gameObjectReactive)
        {
            character.GO.SetActive(false);
        }

        InnerReplaceObjWithTerrain(character.TF, target, heightForRaycast, true, true);

        if (gameObjectReactive)
        {
            character.GO.SetActive(true);
        }
    }

    public static void TeleportFixed(this CharacterInfo character, Transform target, bool gameObjectReactive = false)
    {
        if (target == null)
        {
            Debug.LogError("Error");
            return;
        }

        if (gameObjectReactive)
        {
            character.GO.SetActive(false);
        }

        InnerReplaceObj(character.TF, target, true, true);

        if (gameObjectReactive)
        {
            character.GO.SetActive(true);
        }
    }

    private static void InnerReplaceObjWithTerrain(Transform obj, Transform target, float heightForRaycast, bool copyPos, bool copyRot)
    {
        if (copyPos)
        {
            Vector3 pos = target.position;
            // The ray starts above the target, so a target at y 5 with height 20 starts the ray at
            // y 25; the terrain height found then becomes y.
            pos.y += heightForRaycast;
            pos.y = ControllerTerrain.GetMeshHeightByRaycast(pos);
            obj.position = pos;
        }

        if (copyRot)
            obj.rotation = target.rotation;
    }

    private static void InnerReplaceObj(Transform obj, Transform target, bool copyPos, bool copyRot)
    {
        if (copyPos)
            obj.position = target.position;

        if (copyRot)
            obj.rotation = target.rotation;
    }


    /// <summary>
    /// Works on any transform and can copy position or rotation alone; a null on either side only
    /// logs an error.
    /// </summary>
    public static void TeleportObj(Transform obj, Transform target, bool copyPos = true, bool copyRot = true)
    {
        if (obj == null || target == null)
        {
            Debug.LogError("Error");
            return;
        }

        InnerReplaceObj(obj, target, copyPos, copyRot);
    }
}
