/*
 * Holds shared error values for the sample-processing step; all three carry the same step name and
 * a distinct numeric code from 1 to 3.
 */
using ScriptEngine;

namespace TalvoTor
{
    public class SampleProcessingError
    {
        public SampleProcessingError()
        {}

        public static genericStepError MoveFailed = new genericStepError("SampleProcessingStep", 1, "Move Failed");
        public static genericStepError UnknownLayout = new genericStepError("SampleProcessingStep", 2, "Unknown Sample Layout");
        public static genericStepError InvalidPlate = new genericStepError("SampleProcessingStep", 3, "Invalid Plate Definition or No Plate Loaded");
    }
}
