/*
 * A singleton keeps world targets, each paired with an arrow taken from the MiniPullCheckArrow
 * pool, and places every arrow in LateUpdate. A target in front of the camera and inside a border
 * rect (80% of the half-screen around the centre) gets its arrow at its projected point. Any other
 * target gets its arrow clamped onto that rect's edge, along the direction from the screen centre.
 * Each frame also writes the whole-metre distance from the player into the arrow text. Arrows go
 * back to the pool on Remove, on Clear, or once a target or arrow object is null, and pause panel
 * events hide or show them. CombineLanes reparents the children of every lane after the first into
 * the first lane.
 */
using UnityEngine;
using PrilaVan;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(MiniPullCheckArrow))]
public class CheckPointArrow : MonoSingleton<CheckPointArrow>
{
    /// <summary>
    /// Each node owns one pooled arrow, so the same Transform added twice gets two arrows.
    /// </summary>
    List<NodeCheckPointArrow> targets = new List<NodeCheckPointArrow>();
    Camera m_ViewCam;
    /// <summary>
    /// z stays zero, so subtracting this from a WorldToScreenPoint result keeps the depth in z,
    /// which ArrowPositioning reads to detect targets behind the camera.
    /// </summary>
    Vector3 m_ScreenCenter = TransUtil.V3Zero;
    /// <summary>
    /// Centred on the origin in centre-relative pixels; set once by InitScreen.
    /// </summary>
    Rect m_BordersRect = new Rect();
    /// <summary>
    /// Scratch fields shared by Remove and ArrowPositioning instead of locals.
    /// </summary>
    NodeCheckPointArrow node;
    Vector3 relPos, dirLocal;

    MiniPullCheckArrow pullArrow;

    /// <summary>
    /// An index at or past the list length is ignored. While the camera is active, the next
    /// LateUpdate overwrites this text through CheckDistance.
    /// </summary>
    public void SetText(int index, float dist)
    {
        if (targets.Count > index)
        {
            InnerSetText(targets[index], dist);
        }
    }

    void InnerSetText(NodeCheckPointArrow arrow, float dist)
    {
        // The cast truncates, so 12.9 shows as "12m".
        arrow.Arrow.Text.text = (int)dist + "m";
    }

    public void AddTarget(Transform target)
    {
        targets.Add(new NodeCheckPointArrow() { Target = target, Arrow = new MasterArrow(pullArrow.Get()), Offset = TransUtil.V3Zero });
    }

    public void AddTarget(Transform target, Vector3 offset)
    {
        targets.Add(new NodeCheckPointArrow() { Target = target, Arrow = new MasterArrow(pullArrow.Get()), Offset = offset });
    }

    /// <summary>
    /// Returns the matching node's arrow to the pool before dropping the node from the list.
    /// </summary>
    public void Remove(Transform target)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            node = targets[i];
            if (node.Target == target)
            {
                pullArrow.Return(node.Arrow.Obj);
                targets.Remove(node);
            }
        }
    }

    /// <summary>
    /// Hides every arrow currently taken from the pool; targets stay registered and keep being
    /// positioned.
    /// </summary>
    public void InActive()
    {
        pullArrow.ActivityUsedArrows(false);
    }

    public void Active()
    {
        pullArrow.ActivityUsedArrows(true);
    }

    public void Clear()
    {
        targets.Clear();
        pullArrow.ClearAll();
    }

    /// <summary>
    /// The border geometry is computed only here, from the screen size at the time of this call.
    /// </summary>
    protected override void OnAwake()
    {
        pullArrow = GetComponent<MiniPullCheckArrow>();

        InitScreen();
    }

    private void Start()
    {
        // If no main camera is found, LateUpdate skips positioning until m_ViewCam is set.
        m_ViewCam = CameraUtillity.GetMainCamera();
        MonoSingleton<UIPausePanel>.I.Activity += OnActivityPause;
    }

    void OnActivityPause(int id, bool status)
    {
        // A pause panel reporting true hides the arrows, and false shows them again.
        if (status)
        {
            InActive();
        }
        else
        {
            Active();
        }
    }

    private void LateUpdate()
    {
        if (m_ViewCam != null && m_ViewCam.isActiveAndEnabled)
            ArrowPositioning();
    }

    /// <summary>
    /// Plain Euclidean distance between the given point and the target, e.g. (0,0,0) to (3,4,0)
    /// gives 5 and the text "5m".
    /// </summary>
    void CheckDistance(NodeCheckPointArrow target, Vector3 targetpos)
    {
        Vector3 tpos = target.Target.position;
        float dist = (float)Math.Sqrt
            (
            (targetpos.x - tpos.x) * (targetpos.x - tpos.x) +
            (targetpos.y - tpos.y) * (targetpos.y - tpos.y) +
            (targetpos.z - tpos.z) * (targetpos.z - tpos.z)
            );

        InnerSetText(target, dist);
    }

    /// <summary>
    /// With a 1920x1080 screen the centre is (960, 540), so the rect spans x from -768 to 768 and y
    /// from -432 to 432.
    /// </summary>
    const float m_BorderNorm = 0.8f;
    /// <summary>
    /// Corner angles from Atan2 in (-π, π]; for the 1920x1080 example UR ≈ 0.51, UL ≈ 2.63, DL ≈
    /// -2.63 and DR ≈ -0.51 radians.
    /// </summary>
    float m_AngleToCornerUL;
    float m_AngleToCornerUR;
    float m_AngleToCornerDL;
    float m_AngleToCornerDR;

    void InitScreen()
    {
        m_ScreenCenter.x = Screen.width / 2f;
        m_ScreenCenter.y = Screen.height / 2f;

        m_BordersRect.xMin = -m_ScreenCenter.x * m_BorderNorm;
        m_BordersRect.xMax = m_ScreenCenter.x * m_BorderNorm;
        m_BordersRect.yMin = -m_ScreenCenter.y * m_BorderNorm;
        m_BordersRect.yMax = m_ScreenCenter.y * m_BorderNorm;

        m_AngleToCornerUL = Mathf.Atan2(m_BordersRect.yMax, m_BordersRect.xMin);
        m_AngleToCornerUR = Mathf.Atan2(m_BordersRect.yMax, m_BordersRect.xMax);
        m_AngleToCornerDL = Mathf.Atan2(m_BordersRect.yMin, m_BordersRect.xMin);
        m_AngleToCornerDR = Mathf.Atan2(m_BordersRect.yMin, m_BordersRect.xMax);
    }

    Vector2 LineIntersection(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
    {
        return MathUtils.LineIntersection2D(a1, a2, b1, b2);
    }

    /// <summary>
    /// Runs backwards so RemoveAt does not shift entries that are still to be visited.
    /// </summary>
    void ArrowPositioning()
    {
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            node = targets[i];
            if (!node.IsValid)
            {
                if (node.Arrow.Obj != null)
                    pullArrow.Return(node.Arrow.Obj);
                targets.RemoveAt(i);
                continue;
            }

            CheckDistance(node, Player.CurrentPosition);
            // The offset is added in world space before projecting.
            relPos = m_ViewCam.WorldToScreenPoint(node.Target.position + node.Offset);
            relPos -= m_ScreenCenter;

            bool behindCamera = relPos.z < 0;
            // A point behind the camera projects mirrored through the centre, so x and y are
            // negated to make the arrow point toward the target's side.
            if (behindCamera)
            {
                relPos.x = -relPos.x;
                relPos.y = -relPos.y;
            }

            // Behind-camera targets always take the edge branch, even when their mirrored point
            // falls inside the rect.
            if (!behindCamera && m_BordersRect.Contains(relPos))
            {
                relPos += m_ScreenCenter;
                // Both branches use the same fixed 180° rotation about z.
                node.SetLocation(new Vector2(relPos.x, relPos.y), Quaternion.Euler(0, 0, 180 * 1));
            }
            else
            {
                Vector2 edge;
                // Direction from the screen centre. The corner angles split it into four edges,
                // e.g. relPos (1000, 100) gives about 0.10 rad, which lies between DR and UR and
                // selects the right edge.
                float angle = Mathf.Atan2(relPos.y, relPos.x);

                if (angle <= m_AngleToCornerUR && angle >= m_AngleToCornerDR)
                {
                    // Right edge, intersected with a 1000-pixel segment from the centre along the
                    // angle.
                    edge = LineIntersection(new Vector2(m_BordersRect.xMax, m_BordersRect.yMin), new Vector2(m_BordersRect.xMax, m_BordersRect.yMax), TransUtil.V2Zero, new Vector2(1000 * Mathf.Cos(angle), 1000 * Mathf.Sin(angle)));
                }
                else if (angle <= m_AngleToCornerUL && angle > m_AngleToCornerUR)
                {
                    // Top edge, for angles above UR up to UL.
                    edge = LineIntersection(new Vector2(m_BordersRect.xMin, m_BordersRect.yMax), new Vector2(m_BordersRect.xMax, m_BordersRect.yMax), TransUtil.V2Zero, new Vector2(1000 * Mathf.Cos(angle), 1000 * Mathf.Sin(angle)));
                }
                else if (angle >= m_AngleToCornerDL && angle < m_AngleToCornerDR)
                {
                    // Bottom edge, for angles from DL up to just below DR.
                    edge = LineIntersection(new Vector2(m_BordersRect.xMin, m_BordersRect.yMin), new Vector2(m_BordersRect.xMax, m_BordersRect.yMin), TransUtil.V2Zero, new Vector2(1000 * Mathf.Cos(angle), 1000 * Mathf.Sin(angle)));
                }
                else
                {
                    // Left edge, for angles beyond UL or below DL, which wrap through ±π.
                    edge = MathUtils.LineIntersection2D(new Vector2(m_BordersRect.xMin, m_BordersRect.yMin), new Vector2(m_BordersRect.xMin, m_BordersRect.yMax), TransUtil.V2Zero, new Vector2(1000 * Mathf.Cos(angle), 1000 * Mathf.Sin(angle)));
                }
                // Converts back from centre-relative to screen pixels.
                edge.x += m_ScreenCenter.x;
                edge.y += m_ScreenCenter.y;
                node.SetLocation(edge, Quaternion.Euler(0, 0, 180 * 1));
            }
        }
    }

    class NodeCheckPointArrow
    {
        public Transform Target;
        public MasterArrow Arrow;
        public Vector3 Offset;

        public bool IsValid
        {
            // False once the target or the arrow's object is null, which makes ArrowPositioning
            // release the node.
            get { return Target == null || Arrow.Obj == null ? false : true; }
        }

        public void SetLocation(Vector2 pos, Quaternion rot)
        {
            Arrow.Obj.rotation = rot;
            Arrow.Obj.position = pos;
        }
    }
}
/// <summary>
/// Editor-style helper that merges several lane containers into the first one.
/// </summary>
public class CombineLanes : MonoBehaviour
{
    public Transform[] Lanes;

    public void Combine()
    {
        if (Lanes.Length == 0)
            return;
        Transform mainLane = Lanes[0];
        for (int i = 1; i < Lanes.Length; i++)
        {
            Transform track = Lanes[i];
            Debug.Log(track.childCount);
            // Runs from the last child down, because each SetParent detaches a child from track
            // and shifts the later indices.
            for (int childIndex = track.childCount - 1; childIndex >= 0; childIndex--)
            {
                Debug.Log("AA");
                UnityEngine.Object child = track.GetChild(childIndex).gameObject;
                // Tags the child with its source lane, e.g. "Car" under "Lane2" becomes
                // "Car_Lane2".
                child.name = child.name + "_" + track.gameObject.name;
                // SetParent without a second argument keeps the child's world position.
                track.GetChild(childIndex).SetParent(mainLane);
            }
        }
    }

    public void CatchEndsLane()
    {

    }
}
