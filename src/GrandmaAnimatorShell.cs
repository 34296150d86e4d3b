/*
 * Implements IAnimatorShell by cross-fading an Animator between its Idle and Walk states. Only
 * Move, Hold and Walk have any effect; Acceleration and Prepare always return false, and the other
 * methods are empty.
 */
using UnityEngine;

//Оболочка для работы с аниматором бабушки
public class GrandmaAnimatorShell : MonoBehaviour, IAnimatorShell
{
    private Animator thisAnim;
    /// <summary>
    /// The state hashes are computed once per instance, so CrossFade does not hash names on every
    /// call.
    /// </summary>
    private readonly int holdHash = Animator.StringToHash("Idle");
    private readonly int walkHash = Animator.StringToHash("Walk");

    bool m_move;
    public bool Move
    {
        get { return m_move; }
        set
        {
            // Cross-fades only when the value changes, with a 0.5 transition duration, so setting
            // the same value again does not restart the transition.
            if (value != m_move)
            {
                if (value)
                    Walk(0.5f);
                else
                    Hold(0.5f);
            }
            m_move = value;
        }
    }

    public bool Acceleration
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    public bool Prepare
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    private void Awake()
    {
        // If no Animator is present, thisAnim stays null and Hold and Walk do nothing.
        thisAnim = GetComponent<Animator>();
    }

    public void Attack(float transitionDuration)
    {
    }

    public void Hold(float transitionDuration)
    {
        if (thisAnim)
            thisAnim.CrossFade(holdHash, transitionDuration);
    }

    public void SetSpeed()
    {
    }

    public void Walk(float transitionDuration)
    {
        if (thisAnim)
            thisAnim.CrossFade(walkHash, transitionDuration);
    }

    public void Jump()
    {
    }

    public void Attack()
    {
    }

    public void Death()
    {
    }

    public void Reset()
    {
    }

    public void Special(int ActionId)
    {
    }
}
