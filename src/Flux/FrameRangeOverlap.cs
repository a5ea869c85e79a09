using UnityEngine;

namespace Flux
{
    /// <summary>
    /// Describes how one frame range overlaps another. Right is toward the sequence end, left toward the start.
    /// </summary>
    public enum FrameRangeOverlap
    {
        /// <summary>
        /// Right intersect is left of left.
        /// </summary>
        MissOnLeft = -2,

        /// <summary>
        /// Left intersect is right of right.
        /// </summary>
        MissOnRight = -1,

        /// <summary>
        /// Right intersect is right of right and left intersect is left of left.
        /// </summary>
        IsContained = 0,

        /// <summary>
        /// Left intersect is right of left and right intersect is left of right.
        /// </summary>
        ContainsFull = 1,

        /// <summary>
        /// Left intersect is right of left and left intersect is left of right.
        /// </summary>
        ContainsStart = 2,

        /// <summary>
        /// Right intersect is right of left and right intersect is left of right.
        /// </summary>
        ContainsEnd = 3
    }
}
