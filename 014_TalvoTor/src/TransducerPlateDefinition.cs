/*
 * Adapts a plate definition for transducers: when the type is LINEAR_XY, the plate reports a
 * single column and zeroes one axis of each well offset. Other types keep the base plate
 * behaviour.
 */
#region Using Directives
using System;
using WelriNia;
using System.Windows.Forms;
using System.Xml.Serialization;
#endregion

namespace TalvoTor
{
    public class TransducerPlateDefinition : Plate 
    {
        #region -- Constructors --
        public TransducerPlateDefinition() : base() { }
        public TransducerPlateDefinition(LVDataRootType lvData) : base(lvData) { }
        public TransducerPlateDefinition(Plate orig) : base(orig) { }
        public TransducerPlateDefinition(String fileName) : base (fileName) { }
        /// <summary>
        /// Only this constructor sets the type and axis; the others leave the type at its enum
        /// default and the line axis at 0.
        /// </summary>
        public TransducerPlateDefinition(String fileName, TransducerTypeEnum type, int lineAxis) : base(fileName) 
        {
            _transducerType = type;
            this.lineAxis = lineAxis;
        }
        #endregion
    
        public override MotionPoint Offset(int row, int column)
        {
            MotionPoint point = base.Offset(row, column);
            // LineAxis indexes the point's coordinates, so zeroing that coordinate puts every
            // LINEAR_XY offset on one line.
            if (TransducerType == TransducerTypeEnum.LINEAR_XY) { point[LineAxis] = 0; } 
            return point;
        }

        public override int Columns
        {
            get
            {
                // LINEAR_XY always reports one column, whatever the base definition holds.
                if (_transducerType == TransducerTypeEnum.LINEAR_XY) { return 1; } else { return base.Columns; }
            }
        }

        #region Properties
        public TransducerTypeEnum TransducerType
        {
            get { return _transducerType; }
            set { _transducerType = value; }
        }
        protected TransducerTypeEnum _transducerType;

        public int LineAxis { get => lineAxis; set => lineAxis = value; }
        private int lineAxis;
        #endregion
    }
}
