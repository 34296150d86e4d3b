/*
 * Shows which side owns a map zone by swapping the zone sprite with a fade. Setting owner starts a
 * coroutine that fades the current sprite out (unless the owner was None), stores the new owner,
 * then picks its sprite and fades it in. Awake removes the component when it finds no
 * SpriteRenderer.
 */
using System.Collections;
using UnityEngine;

public class MapZoneOwner : MonoBehaviour
{
    public SpriteRenderer zoneRenderer;
    [SerializeField] private Owner _owner;
    public Owner owner
    {
        get => _owner;
        // The stored value changes only after the fade-out, so the getter returns the old owner
        // for up to fadeTime seconds.
        set => StartCoroutine(ChangeOwner(value));
    }
    public Owner chTo;
    public Sprite[] zoneSprites;

    public enum Owner {None, Player, Martinez }
    public static Color cHidden = new Color(1f, 1f, 1f, 0f);
    public static float fadeTime = 1f;

    private void Awake()
    {
        if (zoneRenderer == null)
        {
            zoneRenderer = GetComponent<SpriteRenderer>();
        }
        if (zoneRenderer == null)
        {
            Debug.LogError("No zone sprite to change on gameobject " + gameObject.name);
            Destroy(this);
            return;
        }
    }

    IEnumerator ChangeOwner(Owner nO)
    {
        if (nO == _owner)
        {
            yield break;
        }

        if(_owner != Owner.None)
        {
            // Unscaled real time drives the fade, so it runs even when Time.timeScale is 0. The
            // lerp factor falls from 1 to 0, taking the colour from white to transparent over
            // fadeTime.
            float time = Time.realtimeSinceStartup;
            float target_finish = time + fadeTime;
            while (time < target_finish)
            {
                time = Time.realtimeSinceStartup;
                zoneRenderer.color = Color.Lerp(cHidden, Color.white, (target_finish - time) / fadeTime);
                yield return null;
            }
        }

        _owner = nO;

        if (_owner != Owner.None)
        {
            // Sprites are indexed from Player: Player uses element 0 and Martinez element 1.
            zoneRenderer.sprite = zoneSprites[(int)_owner - 1];
            float time = Time.realtimeSinceStartup;
            float target_finish = time + fadeTime;
            while (time < target_finish)
            {
                time = Time.realtimeSinceStartup;
                zoneRenderer.color = Color.Lerp(Color.white, cHidden, (target_finish - time) / fadeTime);
                yield return null;
            }
        }
    }
}
