/*
 * Declares an abstract per-axis record with public fields for position, velocity, acceleration,
 * current, scaling and limit state, plus the Move and Home operations a concrete axis must
 * implement. Nothing here updates the fields; that is left to subclasses.
 */
namespace WelriNia
{
    public abstract class Axis
    {
        protected string _name = "";
        public MotorTypeEnum MotorType;

        public double Position = 0;
        public double PositionCommand = 0;

        public double Velocity = 0;
        public double VelocityCommand = 0;

        public double Acceleration = 0;
        public double AccelerationCommand = 0;

        public double MaximumCurrent = 0;

        public double UnitsPerStep = 0;
        public double UnitsPerEncoderCount = 0;

        //Limits
        public bool PositiveLimit = false;
        public bool NegativeLimit = false;

        public bool PositiveLimitActive = false;
        public bool NegativeLimitActive = false;


        public Axis()
        {
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// goal is a single coordinate for this axis, read according to type.
        /// </summary>
        public abstract MotionError Move(double goal, MotionType type, ExecutionMode mode);
        public abstract MotionError Home(ExecutionMode mode);
    }
}
