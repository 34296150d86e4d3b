/*
 * Turns a group of pointer elements into a single attack button. Each element's press state is
 * stored, and Callback reports true while any of them is held. The mode methods Hands, Shoot and
 * Melee show the elements listed in IDs and swap in the sprite pair for that mode.
 */
using UnityEngine;

public class ButtonAttack : MonoBehaviour
{
    public UIPointerDownUpElements Button;

    public Sprite HandsOn;
    public Sprite HandsOff;
    public Sprite ShootOn;
    public Sprite ShootOff;
    public Sprite MeleeOn;
    public Sprite MeleeOff;
    State innerState;

    [SerializeField]
    int[] IDs;

    public event System.Action<bool> Callback;
    private bool[] clicksButtonAttack;

    void Awake()
    {
        // One slot per element, indexed by the id that Button passes to OnCallBack.
        clicksButtonAttack = new bool[ Button.Count ];
        Button.Callback += OnCallBack;
    }

    public void Click(int id, bool state)
    {
        Button.Click(id, state);
    }

    public bool CheckArea(int id, Vector2 pos)
    {
        return Button.CheckTriggerArea(id, pos);
    }

    void OnEnable()
    {
        // Clears the stored presses on enable, so a press left over from before a disable does not
        // keep the button reported as held.
        SetDefault();
    }

    public void SetDefault()
    {
        for (int i = 0; i < clicksButtonAttack.Length; i++)
        {
            clicksButtonAttack[i] = false;
        }
    }

    /// <summary>
    /// Reports true while any element is held: with 0 and 1 both pressed, releasing 0 still gives
    /// true; releasing 1 as well gives false.
    /// </summary>
    private void OnCallBack(int id, bool state)
    {
        clicksButtonAttack[id] = state;
        bool curResult = false;
        for (int i = 0; i < clicksButtonAttack.Length; i++)
        {
            curResult = curResult || clicksButtonAttack[i];
        }
        Callback?.Invoke(curResult);
    }

    public void Active(bool state) 
    {
        InnerShowVisual(state);
        // Also resets the underlying button after the visibility change.
        Button.SetDefault();
    }

    private void InnerShowVisual(bool state)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            Button.ShowVisual( IDs[i], state );
        }
    }

    private void InnerShowVisualAndChangeSprite(bool state, Sprite off, Sprite on)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            Button.ShowVisual( IDs[i], state );
            Button.SetSprites( IDs[i], off, on );
        }
    }

    public void SetNone()
    {
        // Resetting to None means the next SetHands, SetMelee or SetShoot reapplies its sprites.
        innerState = State.None;
        InnerShowVisual( false );
    }

    enum State
    {
        None,
        Hands,
        Shoot,
        Melee,
    }

    public void SetMeleeOrHands(bool isHand)
    {
        if (isHand)
        {
            SetHands();
        }
        else
        {
            SetMelee();
        }
    }

    public void SetHands()
    {
        // Asking for the mode already set returns at once, with no visibility or sprite change.
        if (innerState == State.Hands)
            return;

        innerState = State.Hands;
        InnerShowVisualAndChangeSprite( true, HandsOff, HandsOn );
    }

    public void SetMelee()
    {
        if (innerState == State.Melee)
            return;

        innerState = State.Melee;
        InnerShowVisualAndChangeSprite( true, MeleeOff, MeleeOn );
    }

    public void SetShoot()
    {
        if (innerState == State.Shoot)
            return;

        innerState = State.Shoot;
        InnerShowVisualAndChangeSprite( true, ShootOff, ShootOn );
    }
}
