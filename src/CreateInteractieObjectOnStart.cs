/*
 * Spawns each listed prefab once at every stored position and Euler rotation, skipping entries
 * with no prefab. It then destroys its own GameObject, so the spawning happens once.
 */
using UnityEngine;

public class CreateInteractieObjectOnStart : MonoBehaviour
{
    [System.Serializable]
    public class IntercativeObj
    {
        [System.Serializable]
        public class TFInfo
        {
            public Vector3 pos;
            public Vector3 rot;
        }

        public GameObject Obj;
        [HideInInspector]
        public TFInfo[] Positions;
    }

    public IntercativeObj[] Objs;

    void Start()
    {
        GameObject g;
        IntercativeObj io;
        for (int i = 0; i < Objs.Length; i++)
        {
            io = Objs[i];
            if (io.Obj == null)
            {
                continue;
            }
            // Positions must be non-null for every entry that has a prefab.
            for (int j = 0; j < io.Positions.Length; j++)
            {
                g = Instantiate(io.Obj, io.Positions[j].pos, Quaternion.Euler(io.Positions[j].rot));
            }
        }

        Destroy(gameObject, 0f);
    }
}
