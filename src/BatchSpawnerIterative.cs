/*
 * Spawns the same cached points as its base, but one object per frame through a coroutine, and
 * passes each copy to OnSpawnObj listeners before the commands run on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BatchSpawnerIterative : BatchSpawnerBase
{
    public Action<GameObject> OnSpawnObj;

    public override void Spawn()
    {
        parent = transform;
        if (m_Positions.Length == 0)
        {
            GetChildPositions();
        }
        CreatePositionsAndRotations();
        // Returns at once; copies appear over the following frames, so ten points take ten frames.
        StartCoroutine(IterativeSpawn());
    }

    IEnumerator IterativeSpawn()
    {
        for (int i = 0; i < m_InnerPositionsAndRotations.Length; i++)
        {
            GameObject go = Instantiate(m_Object, m_InnerPositionsAndRotations[i].Position, m_InnerPositionsAndRotations[i].Rotation);
            go.transform.parent = parent;

            if (OnSpawnObj != null)
            {
                OnSpawnObj(go);
            }

            for (int j = 0; j < m_Commands.Length; j++)
            {
                m_CommandExecution = m_Commands[j].GetExecutor().Execute(go);
            }
            yield return null;
        }
    }
}
