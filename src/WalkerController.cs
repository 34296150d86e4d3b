/*
 * Moves a pedestrian along MetaLanesController lanes, one point at a time. Awake takes the AI from
 * CharacterInfo, and while the component is enabled each WasReachedTarget event calls GoNext.
 * GoNext steps curPoint forward or back according to inverseDirection; at a lane end it jumps
 * through a random link to another lane, or turns round when there is none. SetOnLane places the
 * character at a random spot on its segment and starts it, MoveNearLane re-attaches it to the
 * nearest lane point, and Retreat reverses it when its target lies toward a given position.
 * IgnoreWalking makes the last three methods do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(ImprovedAICharacterControl))]
public class WalkerController : MonoBehaviour
{
    [NonSerialized, HideInInspector]
    public ImprovedAICharacterControl AI;

    [HideInInspector]
    public WalkerDirectionInfo Info;
    [NonSerialized, HideInInspector]
    public bool IgnoreWalking;

    /// <summary>
    /// Scratch copy of Info.lane, reassigned by each method that reads it.
    /// </summary>
    LaneController lc;

    [NonSerialized, HideInInspector]
    public CharacterInfo Character;

    protected virtual void Awake()
    {
        Character = GetComponent<CharacterInfo>();
        // AI is taken from CharacterInfo, so that component must be on the same object.
        AI = Character.AI;
    }

    protected virtual void OnEnable()
    {
        AI.WasReachedTarget += GoNext;
    }
    protected virtual void OnDisable()
    {
        if (AI != null)
            AI.WasReachedTarget -= GoNext;
    }

    public void ChangeTypeMove(TypeLinearMove type)
    {
        AI.TypeMove = type;
    }

    /// <summary>
    /// Resets the character and warps it to a random point on the segment leading from curPoint in
    /// the current direction, then aims it at curPoint. The direction is re-rolled only after the
    /// warp, so the next step may run the other way.
    /// </summary>
    public void SetOnLane(WalkerDirectionInfo info)
    {
        Character.Character.SetDefault();

        Info = info;
        // Without a GO, Info is kept but the character is not placed or started.
        if (Character.GO == null)
        {
            return;
        }
        Character.GO.SetActive(true);
        AI.WarpCharacter(GetPseudoPointClosestToCurrent());

        AI.SetTarget(info.lane.points[info.curPoint]);

        Info.inverseDirection = UnityEngine.Random.Range(0, 2) == 0;

        if (Character.NPC_AI != null)
        {
            Character.NPC_AI.GoRelevant();
        }
    }

    /// <summary>
    /// The direction is re-rolled only while no object is under player control.
    /// </summary>
    void ChangeDirection()
    {
        if (Player.CurrentObjectPlayerControl == null)
        {
            Info.inverseDirection = UnityEngine.Random.Range(0, 2) == 0;
        }
    }

    /// <summary>
    /// Picks a random point between curPoint and its neighbour in the travel direction: going
    /// forward from point 2 with fraction 0.25 gives points[2] + 0.25 * (points[3] - points[2]). At
    /// the lane end in that direction it returns the end point itself.
    /// </summary>
    public Vector3 GetPseudoPointClosestToCurrent()
    {
        lc = Info.lane;

        Vector3 cur, next;

        int NumPoint = Info.curPoint;

        if (Info.inverseDirection)
        {
            if (NumPoint <= 0)
            {
                return lc.points[0];
            }

            cur = lc.points[NumPoint];
            next = lc.points[NumPoint - 1];
        }
        else
        {
            if (NumPoint >= lc.CountPoints - 1)
            {
                return lc.points[lc.CountPoints - 1];
            }

            cur = lc.points[NumPoint];
            next = lc.points[NumPoint + 1];
        }

        float fraction = UnityEngine.Random.Range(0f, 1f);

        cur.x += fraction * (next.x - cur.x);
        cur.y += fraction * (next.y - cur.y);
        cur.z += fraction * (next.z - cur.z);

        return cur;
    }

    /// <summary>
    /// Projects point onto the current segment and clamps to its ends; two equal points would
    /// divide by zero.
    /// </summary>
    public Vector3 GetClosestPseudoPoint(Vector3 point)
    {
        lc = Info.lane;

        Vector3 segment, offset, closest, cur, next;

        int NumPoint = Info.curPoint;

        if (Info.inverseDirection)
        {
            if (NumPoint == 0)
            {
                return lc.points[0];
            }

            cur = lc.points[NumPoint];
            next = lc.points[NumPoint - 1];
        }
        else
        {
            if (NumPoint == lc.CountPoints - 1)
            {
                return lc.points[lc.CountPoints - 1];
            }

            cur = lc.points[NumPoint];
            next = lc.points[NumPoint + 1];
        }

        segment.x = next.x - cur.x;
        segment.y = next.y - cur.y;
        segment.z = next.z - cur.z;

        offset.x = cur.x - point.x;
        offset.y = cur.y - point.y;
        offset.z = cur.z - point.z;

        // Since offset runs from point to cur, the fraction works out to (point - cur)·segment /
        // |segment|²: halfway along gives 0.5, a point beyond next gives more than 1 and clamps to
        // next.
        float dot = offset.x * segment.x + offset.y * segment.y + offset.z * segment.z;
        float negInvSqrLength = -1 / ((segment.x * segment.x + segment.y * segment.y + segment.z * segment.z));
        float fraction;
        fraction = dot * negInvSqrLength;

        if (fraction < 0f)
        {
            closest = cur;
        }
        else if (fraction > 1f)
        {
            closest = next;
        }
        else
        {
            closest.x = cur.x + fraction * segment.x;
            closest.y = cur.y + fraction * segment.y;
            closest.z = cur.z + fraction * segment.z;
        }
        return closest;
    }

    public void MoveNearLane()
    {
        if (IgnoreWalking)
        {
            return;
        }
        Vector3 cur = AI.Character.TF.position;

        // Writes the nearest lane into Info.lane through out, then aims at the projection onto
        // that point's segment rather than at the point itself.
        Info.curPoint = MetaLanesController.I.GetClosestPoint(cur, out Info.lane);

        AI.SetTarget(GetClosestPseudoPoint(cur));
    }

    public void Retreat(Vector3 pos)
    {
        if (IgnoreWalking)
        {
            return;
        }
        lc = Info.lane;

        Vector3 cur = AI.Character.TF.position;

        Vector3 next = lc.points[Info.curPoint];
        // Dot product of (pos - cur) and (next - cur) is positive when pos lies on the side of the
        // current target, so the walker turns round and GoNext moves it one point the other way.
        if ((pos.x - cur.x) * (next.x - cur.x) +
            (pos.y - cur.y) * (next.y - cur.y) +
            (pos.z - cur.z) * (next.z - cur.z) > 0f)
        {
            Info.inverseDirection = !Info.inverseDirection;
            GoNext();
        }
    }

    public void GoNext()
    {
        if (IgnoreWalking)
        {
            return;
        }
        lc = Info.lane;

        if (lc == null)
        {
            return;
        }

        if (Info.inverseDirection)
        {
            // Going backward past point 0 takes a random start link. Landing on point 0 of the
            // target lane turns the walker forward; otherwise it keeps going backward there. With
            // no links it turns and steps to point 1.
            if (Info.curPoint <= 0)
            {
                int numLink = lc.lanesFromStart.Length;

                if (numLink > 0)
                {
                    LaneController.LaneToLane link = lc.lanesFromStart[UnityEngine.Random.Range(0, numLink)];

                    lc = link.targetLane;
                    Info.curPoint = link.NumTargetPoint;

                    if (Info.curPoint == 0)
                    {
                        Info.inverseDirection = false;
                    }
                }
                else
                {
                    Info.inverseDirection = false;
                    Info.curPoint++;
                }
            }
            else
            {
                Info.curPoint--;
            }
        }
        else
        {
            // Going forward past the last point takes a random end link; with no links it turns
            // round and steps back one point.
            if (Info.curPoint >= lc.CountPoints - 1)
            {
                int numLink = lc.lanesFromEnd.Length;

                if (numLink > 0)
                {
                    LaneController.LaneToLane link = lc.lanesFromEnd[UnityEngine.Random.Range(0, numLink)];

                    lc = link.targetLane;
                    Info.curPoint = link.NumTargetPoint;

                    // Landing on the target lane's last point turns the walker backward, so its
                    // next step stays on that lane.
                    if (Info.curPoint == lc.CountPoints - 1)
                    {
                        Info.inverseDirection = true;
                    }
                }
                else
                {
                    Info.inverseDirection = true;
                    Info.curPoint--;

                }
            }
            else
            {
                Info.curPoint++;
            }
        }
        // Written last because lc may have been replaced by a link target.
        Info.lane = lc;
        AI.SetTarget(lc.points[Info.curPoint]);
    }
}
