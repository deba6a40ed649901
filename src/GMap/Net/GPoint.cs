/*
 * Holds a pixel position as two 64-bit integers, with in-place offsetting, equality by both
 * coordinates and a readable text form.
 */
using System;

namespace RaldaNo.GMap.Net
{
    /// <summary>
    /// A point in pixels
    /// </summary>
    public struct GPoint : IEquatable<GPoint>
    {
        public GPoint(long x, long y)
        {
            this.X = x;
            this.Y = y;
        }

        public long X { get; set; }

        public long Y { get; set; }

        /// <summary>
        /// Adds the offset to this point
        /// </summary>
        public void Offset(GPoint offset)
        {
            this.X += offset.X;
            this.Y += offset.Y;
        }

        /// <summary>
        /// Subtracts the offset from this point
        /// </summary>
        public void OffsetNegative(GPoint offset)
        {
            this.X -= offset.X;
            this.Y -= offset.Y;
        }

        public bool Equals(GPoint other)
        {
            // Points are equal only when both coordinates match.
            return this.X == other.X && this.Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            return obj is GPoint other && Equals(other);
        }

        public override int GetHashCode()
        {
            return this.X.GetHashCode() * 397 ^ this.Y.GetHashCode();
        }

        public override string ToString()
        {
            return $"{{X={this.X}, Y={this.Y}}}";
        }
    }
}
