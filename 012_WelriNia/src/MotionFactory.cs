/*
 * Keeps one instance of each available controller and registers it with a shared Factory. The
 * static constructor calls AddControllers the first time the class is used. The null checks let
 * both methods be called repeatedly without adding or removing a controller twice, and after
 * RemoveControllers a later AddControllers builds fresh instances.
 */
using System.Collections.Generic;
using Utilities;

namespace WelriNia
{
    public static class MotionFactory
    {
        public static MotionController SimulationController = null;
        public static MotionController GalilDMC2143Controller = null;

        public static Factory<MotionController> Factory = new Factory<MotionController>();

        static MotionFactory()
        {
            AddControllers();
        }

        public static void AddControllers()
        {
            if (SimulationController == null)
            {
                // Uses the default Simulator constructor, so the registered instance loads no
                // config file.
                SimulationController = new Simulator();
                Factory.Add(SimulationController);
            }

            if (GalilDMC2143Controller == null)
            {
                GalilDMC2143Controller = new Galil_DMC_2143();
                Factory.Add(GalilDMC2143Controller);
            }
        }

        public static void RemoveControllers()
        {
            if (SimulationController != null)
            {
                Factory.Remove(SimulationController);
                if (SimulationController.Connected)
                    SimulationController.Disconnect();
                SimulationController = null;
            }

            if (GalilDMC2143Controller != null)
            {
                Factory.Remove(GalilDMC2143Controller);
                if (GalilDMC2143Controller.Connected)
                    GalilDMC2143Controller.Disconnect();
                GalilDMC2143Controller = null;
            }
        }
    }
}
