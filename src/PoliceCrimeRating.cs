using PrilaVan;

/// <summary>
/// Turns crime points into a star level, using point thresholds per star.
/// </summary>
public class PoliceCrimeRating
{
    PrilaVan.StarLevel m_Level;
    private int[] ratingLevels;

    /// <summary>
    /// Устанавливает новые уровни преступлений.
    /// </summary>
    /// <param name="levels">Массив уровней преступлений.</param>
    public PoliceCrimeRating(int[] levels)
    {
        m_Level = new StarLevel();
        SetRatingLevels(levels);
    }

    int m_Rating = 0;

    /// <summary>
    /// Возвращает значения минимального и максимального уровня преступлений для регулирования звезд.
    /// </summary>
    public PrilaVan.StarLevel CrimeLevel
    {
        get
        {
            return m_Level;
        }
    }

    /// <summary>
    /// Устанавливает новые минимальный и максимальный уровень преступлений для регулирования звезд.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    public void SetNewCrimeLevel(int value, int min, int max)
    {
        m_Level = new PrilaVan.StarLevel(value, min, max);
    }

    /// <summary>
    /// Устанавливает новые уровни преступлений.
    /// </summary>
    /// <param name="levels">Массив уровней преступлений.</param>
    public void SetRatingLevels(int[] levels)
    {
        // Null levels give the single threshold {0}, so Level can only be 0.
        ratingLevels = levels == null ? new int[1] : levels;
        Level = m_Level.Stars;
    }

    /// <summary>
    /// Изменяет текущий рейтинг на определённое значение, рейтинг не опускается ниже 0.
    /// </summary>
    /// <param name="rating"></param>
    public void AddRating(int rating)
    {
        m_Rating += rating;
        if (m_Rating < 0) m_Rating = 0;

        InnerChangeLevel();
    }

    /// <summary>
    /// Изменяет текущий рейтинг и возвращает его новое значение.
    /// </summary>
    /// <param name="rating"></param>
    /// <returns></returns>
    public int ImprovedAddRating(int rating)
    {
        AddRating(rating);
        return m_Rating;
    }

    /// <summary>
    /// Возвращает текущий рейтинг.
    /// </summary>
    public int CurrentRating
    {
        get { return m_Rating; }
    }

    /// <summary>
    /// Возвращает максимальный уровень рейтинга, или минимальный.
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int RatingLevel(int level)
    {
        return ratingLevels[level < 0 ? 0 :
                            level >= ratingLevels.Length ?
                            ratingLevels.Length - 1 : level];
    }

    /// <summary>
    /// Возвращает значение следущей оценки.
    /// </summary>
    /// <returns></returns>
    public int NextRatingLevel()
    { return RatingLevel((int)m_Level + 1); }

    private void InnerChangeLevel()
    {
        // Zero points clear the stars; otherwise the highest threshold reached sets them.
        if (m_Rating == 0 && ((int)m_Level) != 0) m_Level.Stars = 0;

        // The loop stops above index 0, so falling below the threshold for one star does not lower
        // the level unless the points are 0.
        for (int i = ratingLevels.Length - 1; i > 0; i--)
        {
            if (m_Rating >= ratingLevels[i])
            {
                if (((int)m_Level) != i)
                    m_Level.Stars = i;

                break;
            }
        }
    }

    /// <summary>
    /// Возвращает или устанавливает текущий уровень оценки.
    /// </summary>
    public int Level
    {
        get { return (int)m_Level; }
        set
        {
            int oldValue = m_Level.Stars;

            // Clamped to the thresholds. When the level changes, the points jump to that star's
            // threshold, e.g. 3 stars give 150 with the default levels.
            value = value < 0 ? 0 : value >= ratingLevels.Length ? ratingLevels.Length - 1 : value;
            m_Level.Stars = value;
            
            if (oldValue != m_Level.Stars)
            {
                // The points are read back from m_Level.Stars, which StarLevel may limit to its
                // own range.
                m_Rating = ratingLevels[m_Level.Stars];
            }
        }
    }
}
