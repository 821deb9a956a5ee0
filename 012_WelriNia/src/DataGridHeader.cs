/*
 * Row indexes of the MotionParameterEditor grid, in the order of its row headers; the stored
 * points follow the "Locations" row.
 */
namespace WelriNia
{
    public enum DataGridHeader
    {
        MotorType = 0,
        MotorEnabled,
        Homed,
        ForwardLimitSwitch,
        ReverseLimitSwitch,
        PositionFeedback,
        Position,
        PositionCommand,
        Velocity,
        VelocityCommand,
        Acceleration,
        Deceleration,
        TorqueLimit,
        ReverseSoftLimit,
        ForwardSoftLimit,
        MMPerRev,
        StepsPerMM,
        MicroStepsPerStep,
        StepsPerRev,
        EncoderCountsPerRev,
        MotionPoint = 21
    }
}
