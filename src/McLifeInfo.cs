using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Card of a mob (zombie, creeper, Ent): its kind, whether it wanders a farm instead of hunting,
/// and the components its brains drive, looked up on first use so the order in which the
/// components wake does not matter. A creeper flashes before it blows up.
/// </summary>
public class McLifeInfo : MonoBehaviour
{
    /// <summary>
    /// Parameters of the mob animator controllers.
    /// </summary>
    public static class McAnim
    {
        public static readonly int mc_move = Animator.StringToHash("Move");
        public static readonly int mc_rand = Animator.StringToHash("Rand");
        public static readonly int mc_anim_speed = Animator.StringToHash("AnimSpeed");
        public static readonly int mc_atk = Animator.StringToHash("Attack");
    }

    private static readonly int AddColorHash = Shader.PropertyToID("_AddColor");

    public McLife lifeform;

    public bool farmlifeform;

    [SerializeField]
    private float m_FlashPeriod = 0.15f;

    [SerializeField]
    private Color m_FlashColor = Color.white;

    private Animator m_Anim;
    private NavMeshAgent m_Agent;
    private CharacterInfo m_CharInf;
    private IAnimatorShell m_AnimShell;
    private bool m_ShellSought;

    private Coroutine m_Flashing;
    private Renderer[] m_FlashRenderers;
    private Color[] m_FlashBaseColors;

    public Animator anim
    {
        get
        {
            if (m_Anim == null)
                m_Anim = GetComponent<Animator>();
            return m_Anim;
        }
    }

    public NavMeshAgent agent
    {
        get
        {
            if (m_Agent == null)
                m_Agent = GetComponent<NavMeshAgent>();
            return m_Agent;
        }
    }

    public CharacterInfo charInf
    {
        get
        {
            if (m_CharInf == null)
                m_CharInf = GetComponent<CharacterInfo>();
            return m_CharInf;
        }
    }

    /// <summary>
    /// Null when the mob has no animator shell.
    /// </summary>
    public IAnimatorShell animShell
    {
        get
        {
            if (!m_ShellSought)
            {
                m_AnimShell = GetComponent<IAnimatorShell>();
                m_ShellSought = true;
            }
            return m_AnimShell;
        }
    }

    /// <summary>
    /// Sends the agent to pos; an agent off the NavMesh takes no destination.
    /// </summary>
    public void SetNMADestination(Vector3 pos)
    {
        if (agent != null && agent.isOnNavMesh)
            agent.SetDestination(pos);
    }

    /// <summary>
    /// Blinks the additive colour of every renderer of the mob between the flash colour and its
    /// own until StopFlashing; a second call while flashing does nothing.
    /// </summary>
    public void StartFlashing()
    {
        if (m_Flashing != null)
            return;

        m_FlashRenderers = GetComponentsInChildren<Renderer>();
        m_FlashBaseColors = new Color[m_FlashRenderers.Length];
        for (int i = 0; i < m_FlashRenderers.Length; i++)
            m_FlashBaseColors[i] = m_FlashRenderers[i].material.GetColor(AddColorHash);

        m_Flashing = StartCoroutine(Flashing());
    }

    /// <summary>
    /// Ends the blinking and gives each renderer its own additive colour back.
    /// </summary>
    public void StopFlashing()
    {
        if (m_Flashing == null)
            return;

        StopCoroutine(m_Flashing);
        m_Flashing = null;
        SetFlash(false);
    }

    private IEnumerator Flashing()
    {
        bool on = false;
        while (true)
        {
            on = !on;
            SetFlash(on);
            yield return new WaitForSeconds(m_FlashPeriod);
        }
    }

    private void SetFlash(bool on)
    {
        for (int i = 0; i < m_FlashRenderers.Length; i++)
        {
            if (m_FlashRenderers[i] != null)
                m_FlashRenderers[i].material.SetColor(AddColorHash, on ? m_FlashColor : m_FlashBaseColors[i]);
        }
    }

    private void OnDisable()
    {
        // Coroutines stop with the object, so the colours are put back here as well.
        StopFlashing();
    }
}
