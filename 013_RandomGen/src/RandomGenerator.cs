/*
 * Produces random values within plus or minus PosNegLimit, either evenly spread or bell-shaped,
 * and can rescale them to a caller's range. Constructors seed from the clock and call
 * SetDistrParameters, which sizes the sample array for the bell-shaped modes. GetNextPoint
 * dispatches on DistrType. The Gaussian path keeps a running sum over that array between calls, so
 * later draws depend on earlier ones.
 */
using System;

namespace RandomGen
{
    public partial class RandomGenerator : IDisposable
    {
        private eDistrType DistrType;
        private double PosNegLimit;
        private double Stddev;
        /// <summary>
        /// Taken from the clock ticks and made zero or negative by the constructors.
        /// </summary>
        private int UDSeed;
        /// <summary>
        /// Number of summed samples N, which is also the length of aUniformDistrib.
        /// </summary>
        private uint UniformDistribSize;
        private bool UniformDistribArrayAllocated;
        private int[] aUniformDistrib;

        private bool GaussianInitialized;
        private uint GaussianN;
        private uint GaussianIdx;
        /// <summary>
        /// Running total of aUniformDistrib, updated on every replacement so it is never recomputed
        /// from scratch.
        /// </summary>
        private int GaussianSumOfRandom;
        /// <summary>
        /// These standardize the sum: N samples spread over 0 to 100 sum to a mean of 50N with
        /// deviation 100·sqrt(N/12), so C1·sum − C2 has mean 0 and deviation 1.
        /// </summary>
        private double GaussianC1;
        private double GaussianC2;

        public RandomGenerator(
            eDistrType aDistrType,
            double aPosNegLimit,
            double aStddev)
        {
            var n = System.DateTime.Now;

            // The cast keeps only the low 32 bits of Ticks, so the sign varies and positive
            // results are negated.
            UDSeed = (int)n.Ticks;
            if (UDSeed > 0)
            {
				UDSeed = -UDSeed;
            }
            
            UniformDistribArrayAllocated = false;

            SetDistrParameters(aDistrType, aPosNegLimit, aStddev);
        }
        
        public RandomGenerator(
            eDistrType aDistrType)
        {
            var n = System.DateTime.Now;

            UDSeed = (int)n.Ticks;
            if (UDSeed > 0)
            {
				UDSeed = -UDSeed;
            }
            
            UniformDistribArrayAllocated = false;

            // With a limit of 1 and a deviation of 0.2, the Gaussian modes sum 8 samples.
            SetDistrParameters(aDistrType, 1, 0.2);
        }

        private void ReleaseResources()
        {
        }

        public double GetNextPoint()
        {
            double dprVal;
            switch (DistrType)
            {
                case eDistrType.UNIFORM:
                    dprVal = UniformDistr(PosNegLimit);
                    break;

                case eDistrType.GAUSSIAN_BB:
                    dprVal = GaussianDistr(Stddev, PosNegLimit, true);
                    break;

                case eDistrType.GAUSSIAN_NB:
                    dprVal = GaussianDistr(Stddev, PosNegLimit, false);
                    break;

                // An unrecognized type yields 0.
                default:
                    dprVal = 0;
                    break;
            }
            return dprVal;
        }

        public int GetNextPointMinMax(
            int aMinLimit,
            int aMaxLimit)
        {
            double val = GetNextPoint();
            // Maps the span from −PosNegLimit to +PosNegLimit onto 0 to 1: with a limit of 1, a
            // point of 0.5 gives 0.75, so min 0 and max 100 give 75.
            val = 0.5 + val/(2.0*PosNegLimit);

            val = (double)aMinLimit + ((double)aMaxLimit - (double)aMinLimit) * val;
            int ttt;

            // The cast truncates toward zero, so 74.9 becomes 74, and aMaxLimit is returned only
            // when the point equals PosNegLimit.
            ttt = (int)val;
            return ttt;
        }

        public double GetNextPointMinMax(
            double aMinLimit,
            double aMaxLimit)
        {
            double val = GetNextPoint();
            val = 0.5 + val/(2.0*PosNegLimit);
            val = aMinLimit + (aMaxLimit - aMinLimit) * val;

            return val;
        }

        private bool SetDistrParameters(
            eDistrType aDistrType,
            double aPosNegLimit,
            double aStddev)
        {
            var res = true;
            DistrType = aDistrType;
            PosNegLimit = aPosNegLimit;
            Stddev = aStddev;
            GaussianInitialized = false;
            if (DistrType != eDistrType.UNIFORM)
            {
                // N is chosen from (limit/stddev)²/3, so a limit of 1 and a deviation of 0.2 give
                // 25/3, truncated to 8. The size uses Stddev as passed, before the cap below.
                UniformDistribSize = (uint)(Math.Pow(PosNegLimit/Stddev, 2)/3);
                aUniformDistrib = new int[UniformDistribSize];
                UniformDistribArrayAllocated = true;
                // Caps Stddev at a fifth of the limit and returns false; the constructors do not
                // read the result.
                if (Stddev > PosNegLimit/5)
                {
                    Stddev = PosNegLimit/5;
                    res = false;
                }
            }
            return res;
        }

        private double GaussianDistr(double Stddev, double PosNegLimit, bool Broadband)
        {
            double ret;
            double distrLimit=100;
            if (!GaussianInitialized)
            {
                GaussianN = UniformDistribSize;
                GaussianC1 = Math.Sqrt(12.0/GaussianN)/distrLimit;
                GaussianC2 = 0.5*Math.Sqrt(12.0*GaussianN);
            }
            
            // In broadband mode all N samples are redrawn on every call, so outputs do not share
            // samples. Otherwise only the first call fills the array.
            if (!GaussianInitialized || Broadband)
            {
                GaussianSumOfRandom = 0;
                for (GaussianIdx=0; GaussianIdx< GaussianN; GaussianIdx++)
                {
                    aUniformDistrib[GaussianIdx] = (int)Math.Abs(UniformDistr(distrLimit));
                    GaussianSumOfRandom = GaussianSumOfRandom + aUniformDistrib[GaussianIdx];
                }
                GaussianIdx=0;
            }
            else
            {
                // Replaces one sample in ring order, so consecutive outputs share N−1 samples and
                // drift gradually.
                GaussianSumOfRandom = GaussianSumOfRandom - aUniformDistrib[GaussianIdx];
                aUniformDistrib[GaussianIdx] = (int)Math.Abs(UniformDistr(distrLimit));
                GaussianSumOfRandom = GaussianSumOfRandom + aUniformDistrib[GaussianIdx];
                GaussianIdx = GaussianIdx + 1;
                GaussianIdx = GaussianIdx % GaussianN;
            }
            GaussianInitialized = true;
            
            // For N=8, C1≈0.01225 and C2≈4.899, so a sum of 400 gives 0. The result is then
            // clamped to ±PosNegLimit.
            ret = Stddev * (GaussianC1*GaussianSumOfRandom - GaussianC2);
            if ( ret>PosNegLimit)
            {
                ret = PosNegLimit;
            }
            if ( ret<-PosNegLimit)
            {
                ret = -PosNegLimit;
            }
            return ret;
        }

        protected virtual void Dispose(bool disposing)
        {
            // ReleaseResources runs only when disposing is true, as it is when called from
            // Dispose().
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
			System.GC.SuppressFinalize(this);
        }

    }
}
