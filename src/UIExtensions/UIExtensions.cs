/*
 * Scroll helpers for uGUI. TransformBoundsTo expresses a RectTransform's box in another
 * transform's local space. NormalizeScrollDistance uses it to turn a distance in local units into
 * a fraction of the scrollable range. ScrollToCeneter then shifts the vertical scroll position so
 * a target's centre lines up with the viewport's centre.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIExtensions
{
    public static class UIExtensions
    {
        /// <summary>
        /// Moves all four world corners into the target's local space and takes their min and max,
        /// which gives an axis-aligned box even if the rect is rotated. A null source returns an
        /// empty Bounds at the origin.
        /// </summary>
        public static Bounds TransformBoundsTo(this RectTransform source, Transform target)
        {
            var bounds = new Bounds();
            if (source != null)
            {
                var vertices = new Vector3[4];
                source.GetWorldCorners(vertices);

                var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

                var matrix = target.worldToLocalMatrix;
                for (var i = 0; i < 4; i++)
                {
                    var v = matrix.MultiplyPoint3x4(vertices[i]);
                    vMin = Vector3.Min(v, vMin);
                    vMax = Vector3.Max(v, vMax);
                }

                // A box with zero size at vMin, expanded to vMax, spans exactly from min to max.
                bounds = new Bounds(vMin, Vector3.zero);
                bounds.Encapsulate(vMax);
            }

            return bounds;
        }

        /// <summary>
        /// Only the part of the content larger than the view can scroll. For example, content 1000
        /// tall in a 400-tall view hides 600, so a distance of 150 becomes 0.25. Axis 0 is x and
        /// axis 1 is y.
        /// </summary>
        public static float NormalizeScrollDistance(this ScrollRect scrollRect, int axis, float distance)
        {
            var viewport = scrollRect.viewport;
            // Falls back to the ScrollRect's own RectTransform when no viewport is set.
            var viewRect = viewport != null ? viewport : scrollRect.GetComponent<RectTransform>();
            var viewBounds = new Bounds(viewRect.rect.center, viewRect.rect.size);

            var content = scrollRect.content;
            var contentBounds = content != null ? content.TransformBoundsTo(viewRect) : new Bounds();

            var hiddenLength = contentBounds.size[axis] - viewBounds.size[axis];

            return distance / hiddenLength;
        }

        public static void ScrollToCeneter(this ScrollRect scrollRect, RectTransform target)
        {
            var viewport = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.GetComponent<RectTransform>();

            var viewRect = viewport.rect;
            var targetBounds = target.TransformBoundsTo(viewport);

            // Positive when the target sits below the viewport centre in the viewport's local
            // space.
            var distance = viewRect.center.y - targetBounds.center.y;

            // Subtracting moves the content so the target approaches the centre. For example,
            // position 0.5 with a normalized distance of 0.25 gives 0.25. Clamping stops it at
            // either end of the scroll range.
            var normalizedPosition = scrollRect.verticalNormalizedPosition - scrollRect.NormalizeScrollDistance(1, distance);
            normalizedPosition = Mathf.Clamp(normalizedPosition, 0f, 1f);

            scrollRect.verticalNormalizedPosition = normalizedPosition;
        }
    }
}
