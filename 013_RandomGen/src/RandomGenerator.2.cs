using System;

namespace RandomGen
{
    public enum eDistrType
    {
        UNIFORM,
        GAUSSIAN_BB,
        GAUSSIAN_NB,
        RNG_UNIFORM = UNIFORM,
    }

    public partial class RandomGenerator
    {
        private const int ModulusM = 2147483647;
        private const int MultiplierA = 16807;
        private int _state;

        /// <summary>
        /// Evenly spread value in −limit … +limit. The zero or negative UDSeed set by the
        /// constructors starts the minimal-standard sequence on the first call.
        /// </summary>
        private double UniformDistr(double limit)
        {
            if (UDSeed <= 0)
            {
                _state = UDSeed == int.MinValue ? 1 : -UDSeed;
                if (_state == 0)
                    _state = 1;
                UDSeed = 1;
            }
            _state = (int)((long)_state * MultiplierA % ModulusM);
            double unit = (double)_state / ModulusM;
            return limit * (2.0 * unit - 1.0);
        }
    }
}
