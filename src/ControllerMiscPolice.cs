/*
 * Keeps a crime rating, mapped to stars by PoliceCrimeRating, and reports each change through the
 * Change event with one reused PoliceMiscEventArgs whose flags mark what changed. Rating enters
 * through AddCrimeRating or OnStarRating, and stars can be forced through Stars. A busted value
 * accumulates separately. While stars are above zero and YOU_SEE is false, Update drains rating on
 * each timer tick.
 */
using System;
using UnityEngine;

public class ControllerMiscPolice : MonoBehaviour
{
    static private ControllerMiscPolice inst;

    public static ControllerMiscPolice I
    {
        get
        {
            if (inst == null)
            {
                GameObject obj = new GameObject(typeof(ControllerMiscPolice).ToString());
                inst = obj.AddComponent<ControllerMiscPolice>();
            }
            return inst;
        }
    }

    private float bustedValue = 0;

    public event EventHandler<PoliceMiscEventArgs> Change = (a, b) => { };

    private PoliceMiscEventArgs args = new PoliceMiscEventArgs();

    /// <summary>
    /// The static ratingLevels is initialised before any instance field initialiser runs, so it is
    /// already set here although it is declared below.
    /// </summary>
    private PoliceCrimeRating m_rating = new PoliceCrimeRating(ratingLevels);

    private static readonly int[] ratingLevels = { 0, 10, 50, 150, 500, 1000 };

    private bool m_IsTakeRating = true;

    [SerializeField]
    private int m_SpeedPoliceStar = 1;

    public bool YOU_SEE = false;

    private MasterTimer timerCheck = new MasterTimer(10f, 10f, 1f);

    private void Awake()
    {
        if (inst == null)
            inst = this;
        else
        {
            Destroy(this);
            return;
        }
    }

    /// <summary>
    /// Возвращает рейтинг преступности.
    /// По сути, либо звездность, либо само значение рейтинга.
    /// </summary>
    public PoliceCrimeRating CrimeRating
    {
        get { return m_rating; }
    }

    public int Stars
    {
        get { return m_rating.Level; }
        set
        {
            if (m_rating.Level == value) return;
            m_rating.Level = value;
            args.SetCrimeLevel(m_rating.Level);
            InnerChange();
        }
    }

    public int MinStar
    {
        get { return m_rating.CrimeLevel.MinStar; }
        set
        {
            m_rating.CrimeLevel.MinStar = value;
            // Assigning Level to itself re-runs the setter after the bound changes; if the stored
            // star count comes out different, the rating is reset to that star's threshold.
            m_rating.Level = m_rating.Level;
        }
    }

    public int MaxStar
    {
        get { return m_rating.CrimeLevel.MaxStar; }
        set
        {
            m_rating.CrimeLevel.MaxStar = value;
            m_rating.Level = m_rating.Level;
        }
    }

    public bool IsTakeRating
    {
        get { return m_IsTakeRating; }
        set { m_IsTakeRating = value; }
    }

    public void AddCrimeRating(int rating)
    {
        if (!m_IsTakeRating || rating == 0) return;
        // Example: rating 45 at one star plus 10 gives 55, so the level becomes 2 and the next
        // threshold reported is 150.
        args.SetCrimeRating(m_rating.ImprovedAddRating(rating),
                m_rating.NextRatingLevel());
        args.SetCrimeLevel(m_rating.Level);
        InnerChange();
    }

    private void InnerChange()
    {
        // Subscribers see the flags only during this call; Reset clears them afterwards for the
        // next change.
        Change(this, args);
        args.Reset();
    }

    public void OnStarRating(object sender, RatingEventArgs e)
    {
        AddCrimeRating(e.Rating);
    }

    public void OnBustedRating(float value)
    {
        bustedValue += value;
        args.SetBusted(bustedValue, bustedValue >= 1f);
        InnerChange();
    }

    private void Update()
    {
        if (m_rating.Level > 0)
        {
            if (!YOU_SEE)
            {
                if (timerCheck.ImprovedTick())
                {
                    // The drop scales with stars: at 2 stars and speed 1 each tick removes 2, so
                    // 60 falls below 50 after six ticks and the level becomes 1.
                    AddCrimeRating(-m_SpeedPoliceStar * m_rating.Level);
                }
            }
            else
            {
                timerCheck.SetTimerToMax();
            }
        }
    }
}
