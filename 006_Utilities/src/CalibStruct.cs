/*
 * Value-type calibration entry compared field by field: == checks all three fields with exact
 * double equality, and both != and Equals go through it.
 */
using System;

namespace Utilities
{
    /// <summary>
    /// One calibration entry of the power board: its title with gain and offset.
    /// </summary>
    public struct CalibStruct
    {
        public string Title;
        public double Gain;
        public double Offset;

        public static bool operator ==(CalibStruct a, CalibStruct b)
        {
            return a.Title == b.Title && a.Gain == b.Gain && a.Offset == b.Offset;
        }

        public static bool operator !=(CalibStruct a, CalibStruct b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is CalibStruct && this == (CalibStruct)o;
        }

        /// <summary>
        /// Title is left out of the hash, but equal entries share Gain and Offset, so they still
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Gain.GetHashCode() ^ Offset.GetHashCode();
        }
    }
}
