/*
 * Stores a named set of per-axis coordinates together with their units and motion type, and
 * converts to and from double arrays and ArrayIndexer. Every constructor that initializes goes
 * through Initialize, which copies the given coordinates into a new array. Initialize also names
 * unnamed points from a static counter shared by all instances. The serialization methods write
 * and restore that counter, so deserializing a point resets the numbering for points created
 * afterwards. The + operator combines two points axis by axis.
 */
using System;
using System.Runtime.Serialization;
using Utilities;

namespace WelriNia
{
    /// <summary>
    /// This object allows for storing a +/- relative or increment with respect to 0 (home) position.  It does not
    /// relate the position to any specific location in work space or tool coordinates, but absolutely to motor coordinates.
    /// </summary>
    [Serializable]
    public class MotionPoint : ISerializable
    {
        protected string _name;
        protected double[] _coords;
        protected PositionFeedbackUnits _units;
        protected MotionType _type;

        /// <summary>
        /// Shared by all points; only a null name uses up a number, so named points and points
        /// built from a bare array keep it unchanged.
        /// </summary>
        protected static int _pointNumber = 0;
        protected int _objectVersion = 0;

        #region Constructors
        /// <summary>
        /// Defaults to four axes at zero, in millimetres, absolute.
        /// </summary>
        public MotionPoint()
        {
            Initialize(null, 4, null, PositionFeedbackUnits.Units_mm, MotionType.Absolute);
        }

        public MotionPoint(int numAxes)
        {
            Initialize(null, numAxes, null, PositionFeedbackUnits.Units_mm, MotionType.Absolute);
        }

        /// <summary>
        /// A null array skips Initialize, leaving the name and coordinates null, the units at
        /// StepCount and the type at UNKNOWN.
        /// </summary>
        public MotionPoint(double[] coords)
        {
            if(coords != null)
                Initialize("", coords.Length, coords, PositionFeedbackUnits.Units_mm, MotionType.Absolute);
        }

        public MotionPoint(string name, double[] coords)
        {
            Initialize(name, coords.Length, coords, PositionFeedbackUnits.Units_mm, MotionType.Absolute);
        }

        public MotionPoint(string name, double[] coords, PositionFeedbackUnits units)
        {
            Initialize(name, coords.Length, coords, units, MotionType.Absolute);
        }

        public MotionPoint(string name, double[] coords, PositionFeedbackUnits units, MotionType type)
        {
            Initialize(name, coords.Length, coords, units, type);
        }

        public MotionPoint(MotionPoint copyMe)
        {
            // Appends _copy to the source name and copies its coordinates, so changes to the copy
            // do not reach the original.
            Initialize(copyMe._name + "_copy", copyMe._coords.Length, copyMe._coords, copyMe._units, copyMe._type);
        }

        /// <summary>
        /// Serialization Constructor
        /// </summary>
        public MotionPoint(SerializationInfo info, StreamingContext ctxt)
        {
            // Data without a Version entry is read as version 0 instead of failing.
            try
            {
                _objectVersion = (int)info.GetValue("Version", typeof(int));
            }
            catch
            {
                _objectVersion = 0;
            }

            _name = (string)info.GetValue("Name", typeof(string));
            _type = (MotionType)info.GetValue("MotionType", typeof(MotionType));
            _units = (PositionFeedbackUnits)info.GetValue("Units", typeof(PositionFeedbackUnits));
           
            
            // Assigns the static counter, which affects every point named afterwards.
            _pointNumber = (int)info.GetValue("PointNumber", typeof(int));
            _coords = (double[])info.GetValue("Coordinates", typeof(double[]));
        }

        /// <summary>
        /// Serialization - See Serialization Constructor
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            _objectVersion = 0;
            info.AddValue("Version", _objectVersion);
            info.AddValue("Name", _name);

            info.AddValue("MotionType", _type);
            info.AddValue("Units", _units);

            // Writes the current value of the shared counter, not a number belonging to this
            // point.
            info.AddValue("PointNumber", _pointNumber);
            info.AddValue("Coordinates", _coords);
        }

        /// <summary>
        /// When coords is given, its length takes the place of numAxes.
        /// </summary>
        private void Initialize(string name, int numAxes, double[] coords, PositionFeedbackUnits units, MotionType type)
        {
            if (name == null)
            {
                _name = "Point_" + _pointNumber;
                _pointNumber++;
            }
            else
                _name = name;

            _units = units;
            _type = type;

            if (coords == null)
            {
                _coords = new double[numAxes];
                for (int i = 0; i < numAxes; i++)
                {
                    _coords[i] = 0;
                }
            }
            else
            {
                // Coordinates are copied element by element, so the caller's array is not shared.
                _coords = new double[coords.Length];
                for (int i = 0; i < coords.Length; i++)
                {
                    _coords[i] = coords[i];
                }
            }
        }
        #endregion

        public double this[int index] //values are in mm for distance or radians for angles.
        {
            get { return _coords[index]; }
            set { _coords[index] = value; }
        }

        /// <summary>
        /// Returns the point name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Returns the point units
        /// </summary>
        public PositionFeedbackUnits Units
        {
            get
            {
                return _units;
            }
            set
            {
                _units = value;
            }
        }

        /// <summary>
        /// Returns the motion type (RELATIVE, ABSOLUTE, JOG)
        /// </summary>
        public MotionType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public int Length
        {
            get
            {
                return _coords.Length;
            }
        }

        /// <summary>
        /// Returns a string with the position values
        /// </summary>
        public override string ToString()
        {
            // A point named A with coordinates 1 and 2 gives "Point A = [ 1, 2 ]"; numbers use the
            // current culture's default formatting.
            string curPoint = "Point " + _name + " = [ ";
            for (int i = 0; i < _coords.Length; i++)
            {
                if (i > 0)
                {
                    curPoint += ", ";
                }
                curPoint += _coords[i];
            }
            curPoint += " ]";

            return curPoint;
        }

        /// <summary>
        /// Allow implicit casting from an array of doubles
        /// </summary>
        public static implicit operator MotionPoint(double[] arg)
        {
            // Array casts produce a point named cast, in millimetres and absolute.
            return new MotionPoint("cast", arg);
        }

        /// <summary>
        /// Allow implicit casting from an array indexer of doubles
        /// </summary>
        public static implicit operator MotionPoint(ArrayIndexer<double> arg)
        {
            // Goes through the ArrayIndexer array cast and then the array constructor, so the
            // point is not given a numbered Point_ name.
            return new MotionPoint((double[])arg);
        }

        /// <summary>
        /// Allow implicit casting into an array of doubles
        /// </summary>
        public static implicit operator double[](MotionPoint arg)
        {
            // Returns a new array, so writing to it does not change the point.
            double[] tempA = new double[arg.Length];
            for (int i = 0; i < arg.Length; i++)
            {
                tempA[i] = arg[i];
            }

            return tempA;
        }

        /// <summary>
        /// Allow implicit casting into an array indexer of doubles
        /// </summary>
        public static implicit operator ArrayIndexer<double>(MotionPoint arg)
        {
            ArrayIndexer<double> tempA = new ArrayIndexer<double>(arg.Length);
            for (int i = 0; i < arg.Length; i++)
            {
                tempA[i] = arg[i];
            }

            return tempA;
        }

        /// <summary>
        /// Add two points together.  Take the length of the longer point, and add
        /// rest of the index values of the points together.  Assume values are 
        /// aligned in the same order, so index[0] is always the address for axis[0].
        /// </summary>
        /// <param name="origPoint">1st point</param>
        /// <param name="otherPoint">2nd point</param>
        /// <returns>1st + 2nd points, with the length of the larger point</returns>
        public static MotionPoint operator +(MotionPoint origPoint, MotionPoint otherPoint)
        {
            //Length of larger point.
            int length, smallestLength;
            // Length comes from the longer point, but the loop runs only over the shorter one, so
            // indices past the shorter length stay 0: [1, 2, 3] + [10, 20] gives [11, 22, 0].
            // Units and type come from the first operand, and no unit conversion is done.
            if (origPoint.Length == otherPoint.Length)
            {
                length = smallestLength = origPoint.Length;
            }
            else if (origPoint.Length > otherPoint.Length)
            {
                length = origPoint.Length;
                smallestLength = otherPoint.Length;
            }
            else
            {
                length = otherPoint.Length;
                smallestLength = origPoint.Length;
            }

            // Built with a null name, so each sum takes the next Point_ number.
            MotionPoint tempPoint = new MotionPoint(length);
            tempPoint.Units = origPoint.Units;
            tempPoint.Type = origPoint.Type;

            //Loop through common lengths
            for (int i = 0; i < smallestLength; i++)
            {
                tempPoint._coords[i] = origPoint._coords[i] + otherPoint._coords[i];
            }

            return tempPoint;
        }
    }
}
