/*
 * Raises a freshly spawned boss out of the ground while dust particles play. Start finds the boss
 * through an IInstanceGetObject on the same object and switches off its collider, rigidbody
 * physics, brain and nav agent. The Occurrence coroutine then slides the boss up by m_Length over
 * about 1/m_Speed seconds of TimeManager time, restores those four parts and removes this
 * component. If any lookup fails, the component removes itself at once and leaves the boss alone,
 * while the dust it already started keeps playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EntBossOccurrence : MonoBehaviour {
    [SerializeField]
    private float m_Speed = 0.2f;
    [SerializeField]
    private float m_Length;

    [SerializeField]
    private Transform m_DustParticlesParent;

    private CharacterInfo m_CharInfo;

    private MonsterEntBossBrain m_Brains;

    private NavMeshAgent m_Agent;

    private Transform m_Tf;

    private ParticleSystem[] m_DustParticles;

    private void Start() {
        m_DustParticles = m_DustParticlesParent.GetComponentsInChildren<ParticleSystem>();
        StartDust();

        var temp = GetComponent<IInstanceGetObject<GameObject>>();
        if (temp == null) {
            Destroy(this);
            return;
        }

        var bossGO = temp.Get();

        if (bossGO == null) {
            Destroy(this);
            return;
        }

        m_CharInfo = bossGO.GetComponent<CharacterInfo>();
        m_Brains = bossGO.GetComponent<MonsterEntBossBrain>();
        m_Agent = bossGO.GetComponent<NavMeshAgent>();
        if (m_CharInfo == null || m_Brains == null || m_Agent == null) {
            Destroy(this);
            return;
        }
        
        // A disabled collider, a kinematic body and a disabled agent and brain leave the scripted
        // rise as the only thing moving the boss.
        m_CharInfo.CLD.enabled = false;
        m_CharInfo.RB.isKinematic = true;
        m_Brains.enabled = false;
        m_Agent.enabled = false;

        m_Tf = bossGO.transform;
        StartCoroutine(Occurrence());
    }

    private void StartDust() {
        if (m_DustParticles == null) {
            return;
        }

        foreach (var v in m_DustParticles) {
            v.Play();
        }
    }

    private void StopDust() {
        if (m_DustParticles == null) {
            return;
        }

        foreach (var v in m_DustParticles) {
            v.Stop();
        }
    }

    IEnumerator Occurrence() {
        // The position the boss was placed at is the goal, and start is that point m_Length lower,
        // so the early frames put the boss near start, below the goal.
        Vector3 end = m_Tf.position;
        Vector3 start = end;
        m_Tf.position = start;
        start.y -= m_Length;

        float timer = 0f;

        while (true) {
            timer += TimeManager.TimeDeltaTime *m_Speed;

            // The timer grows by delta time times m_Speed; with m_Speed 0.2 it passes 1 after 5
            // seconds, and the boss is then set exactly on end.
            if (timer > 1f) {
                m_Tf.position = end;
                break;
            }

            m_Tf.position = Vector3.Lerp(start, end, timer);
            yield return null;
        }

        StopDust();

        // This undoes what Start switched off, and the brain is enabled after the agent it drives.
        m_CharInfo.CLD.enabled = true;
        m_CharInfo.RB.isKinematic = false;
        m_Agent.enabled = true;
        m_Brains.enabled = true;

        Destroy(this);
    }
}
