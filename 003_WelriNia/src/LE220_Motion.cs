/*
 * Variant of E220_Motion that keeps its behaviour but narrows the second axis forward soft limit
 * to 85, and moves the second coordinate of an existing Manual Load Position to 23 on units with a
 * shuttle.
 */
using System;
using System.Runtime.Serialization;

namespace WelriNia {
    [Serializable]
    public class LE220_Motion : E220_Motion {
        public LE220_Motion()
            : base("LE220_Motion", false) {
            ObjectType = "LE220_Motion";
        }

        public LE220_Motion(string configFile, bool autoLoad)
            : base(configFile, autoLoad) {
            ObjectType = "LE220_Motion";
        }
        public LE220_Motion(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt) {
                ObjectType = "LE220_Motion";
            }
        public override Utilities.FactoryClass Create(string Name) {
            return new LE220_Motion(Name,false);
        }

        /// <summary>
        /// Base defaults are applied first, so only the second-axis forward limit is overridden
        /// here. ObjectType becomes "LE220", which still contains "E220", so eShuttleControl keeps
        /// reading the side-door state from this controller.
        /// </summary>
        protected override bool InitializeE220Series() {
            if (Utilities.HelpUtility.DesignMode) return false;

            base.InitializeE220Series();

            if (!_configurationFileLoaded && _isConnected) {
                

                ForwardSoftLimit.Copy(new double[] { 100, 85.0, 0.5, 116 });
               
            }

            base.ObjectType = "LE220";
            return true;
        }
        public override void InitializeRoboticE() {
            base.InitializeRoboticE();
            if (_theShuttle != null && _theShuttle.HasShuttle) {
                if (PointList.ContainsKey("Manual Load Position"))
                    PointList["Manual Load Position"][1] = 23.0;
            }

        }
    }
}
