/*
 * Debug panel for tuning look sensitivity and triggering test actions. Four sliders are bound both
 * ways to the static LookSensitivity values: moving a slider writes through the S* properties, and
 * Update prints the current values next to each slider. Held buttons call the Add/Remove pairs,
 * which run a repeat coroutine per axis, each tracked by its own Coroutine field and flag.
 * Context-menu entries damage the player, add currency or force a fall state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EditorFuncTest : MonoBehaviour
{
    public GameObject GO;
    public UISlider X;
    public UISlider Y;
    public UISlider XA;
    public UISlider YA;
    [SerializeField]
    private GameObject Look;
    [SerializeField]
    private GameObject lookAttack;

    private int state;
    private Coroutine corX;
    private Coroutine corY;
    private Coroutine corXA;
    private Coroutine corYA;

    private bool isX;
    private bool isXA;
    private bool isY;
    private bool isYA;

    private void Awake()
    {
        Destroy(gameObject);
        // state mirrors GO's visibility (1 shown, 0 hidden) so that DeactivePanel can flip it.
        state = GO.activeSelf ? 1 : 0;

        BindLookSliders();
    }
    public void DeactivePanel()
    {
        // (state + 1) % 2 alternates between 0 and 1.
        state = (state + 1) % 2;
        if (GO != null)
        {
            GO.SetActive(state == 1);
        }
    }
    /// <summary>
    /// The ?. chain skips the effect when the player has no IReceiver or no effect receiver; 1000
    /// damage is applied with a null source.
    /// </summary>
    [ContextMenu("Kill")]
    public void KillPlayer() => Player.CurrentObjectPlayerControl.GetComponent<IReceiver>()
        ?.EffectReceiver
        ?.SetEffect(new DamageEffect() { Damage = 1000f }, null);
    [ContextMenu("Damage")]
    public void Takedamage() => Player.CurrentObjectPlayerControl.GetComponent<IReceiver>()
        ?.EffectReceiver
        ?.SetEffect(new DamageEffect() { Damage = 51f }, null);
    [ContextMenu("Money")]
    public void TakeMoney() => MonoSingleton<PlayerController>.I.ControlCurrency.Money += 10000;
    [ContextMenu("Gems")]
    public void TakeGems() => MonoSingleton<PlayerController>.I.ControlCurrency.Gems += 1000;
    [ContextMenu("FallBack")]
    public void FallBack() => MonoSingleton<PlayerController>.I.PlayerTarget.MoveControl.SetFallState(CharacterFallState.FallBack);

    private void BindLookSliders()
    {
        // Listeners are attached before the stored values are written, so the writes below pass
        // through them. A slider also clamps to its range, so an out-of-range stored value comes
        // back clamped.
        X.Slider.onValueChanged.AddListener((float arg) =>
        {
            SLooKX = arg;
        });
        Y.Slider.onValueChanged.AddListener((float arg) =>
        {
            SLookY = arg;
        });
        XA.Slider.onValueChanged.AddListener((float arg) =>
        {
            SLookAttackX = arg;
        });
        YA.Slider.onValueChanged.AddListener((float arg) =>
        {
            SLookAttackY = arg;
        });

        X.Slider.value = SLooKX;
        Y.Slider.value = SLookY;
        XA.Slider.value = SLookAttackX;
        YA.Slider.value = SLookAttackY;
    }

    /// <summary>
    /// Thin wrappers over the static LookSensitivity fields, so the slider lambdas and Update share
    /// one source.
    /// </summary>
    private float SLooKX
    {
        get { return LookSensitivity.LookX; }
        set { LookSensitivity.LookX = value; }
    }
    private float SLookY
    {
        get { return LookSensitivity.LookY; }
        set { LookSensitivity.LookY = value; }
    }
    private float SLookAttackX
    {
        get { return LookSensitivity.LookAttackX; }
        set { LookSensitivity.LookAttackX = value; }
    }
    private float SLookAttackY
    {
        get { return LookSensitivity.LookAttackY; }
        set { LookSensitivity.LookAttackY = value; }
    }

    public void ActiveLook()
    {
        // Look and lookAttack behave as exclusive panels: opening one closes the other, and
        // pressing again closes it.
        if (Look.activeSelf)
        {
            Look.SetActive(false);
        }
        else
        {
            Look.SetActive(true);
            lookAttack.SetActive(false);
        }
    }
    public void ActiveLookAttack()
    {
        if (lookAttack.activeSelf)
        {
            lookAttack.SetActive(false);
        }
        else
        {
            lookAttack.SetActive(true);
            Look.SetActive(false);
        }

    }

    private void Update()
    {
        // Labels refresh only while the X slider is active. Each frame searches for a child named
        // Value under every slider.
        if (X.gameObject.activeSelf && X.gameObject.activeInHierarchy)
        {
            X.transform.Find("Value").GetComponent<Text>().text = SLooKX.ToString("0.0");
            Y.transform.Find("Value").GetComponent<Text>().text = SLookY.ToString("0.0");
            XA.transform.Find("Value").GetComponent<Text>().text = SLookAttackX.ToString("0.0");
            YA.transform.Find("Value").GetComponent<Text>().text = SLookAttackY.ToString("0.0");
        }
    }
    #region Look
    public void AddLookAttackX(bool state)
    {
        // Each axis owns its own coroutine slot and flag, passed by ref so AddLook can stop and
        // replace that axis's running repeat.
        AddLook(state, XA.Slider, (arg) => SLookAttackX += arg, ref corXA, ref isXA);
    }
    public void RemoveLookAttackX(bool state)
    {
        RemoveLook(state, XA.Slider, (arg) => SLookAttackX -= arg, ref corXA, ref isXA);
    }
    public void AddLookAttackY(bool state)
    {
        AddLook(state, YA.Slider, (arg) => SLookAttackY += arg, ref corYA, ref isYA);
    }
    public void RemoveLookAttackY(bool state)
    {
        RemoveLook(state, YA.Slider, (arg) => SLookAttackY -= arg, ref corYA, ref isYA);
    }

    public void AddLookX(bool state)
    {
        AddLook(state, X.Slider, (arg) => SLooKX += arg, ref corX, ref isX);
    }
    public void RemoveLookX(bool state)
    {
        // Remove passes the same positive steps as Add; the lambda's subtraction is what makes the
        // change negative.
        RemoveLook(state, X.Slider, (arg) => SLooKX -= arg, ref corX, ref isX);
    }
    public void AddLookY(bool state)
    {
        AddLook(state, Y.Slider, (arg) => SLookY += arg, ref corY, ref isY);
    }
    public void RemoveLookY(bool state)
    {
        RemoveLook(state, Y.Slider, (arg) => SLookY -= arg, ref corY, ref isY);
    }

    private void AddLook(bool state, Slider slider, System.Action<float> act, ref Coroutine cor, ref bool IS)
    {
        // true means press: any running repeat for this axis is stopped before a new one starts,
        // so holding never stacks coroutines. false means release, which only stops the repeat.
        if (state)
        {
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            IS = true;
            // Arguments are a 2 s slow phase, a slow step of 0.1 and a fast step of 1.
            cor = StartCoroutine(CoroutineX(2f, 0.1f, 1f, slider.minValue, slider.maxValue, act));
        }
        else
        {
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            IS = false;
        }
    }

    /// <summary>
    /// Uses the same press/release handling as AddLook; the direction comes only from act.
    /// </summary>
    private void RemoveLook(bool state, Slider slider, System.Action<float> act, ref Coroutine cor, ref bool IS)
    {
        if (state)
        {
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            IS = true;
            cor = StartCoroutine(CoroutineX(2f, 0.1f, 1f, slider.minValue, slider.maxValue, act));
        }
        else
        {
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            IS = false;
        }
    }

    private IEnumerator CoroutineX(float time, float step, float stepAfter, float min, float max, System.Action<float> act)
    {
        while (true)
        {
            float timerX = 0;

            // Slow phase: applies step every 0.1 s until timerX reaches time, about 20 calls of
            // 0.1 over 2 s, so roughly 2 in total.
            while (timerX < time)
            {
                act(step);
                timerX += 0.1f;
                yield return new WaitForSeconds(0.1f);
            }

            // Fast phase: applies stepAfter every 0.1 s until the coroutine is stopped on release;
            // the outer loop is never reached again.
            while (true)
            {
                yield return new WaitForSeconds(0.1f);
                act(stepAfter);
            }
        }
    }
    #endregion
}
