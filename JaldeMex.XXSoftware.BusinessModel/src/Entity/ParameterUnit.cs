namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes Unit used by parameter
    /// </summary>
    public enum ParameterUnit
    {
        /// <summary>
        /// Value is a character in ascii code. (ex: A)
        /// </summary>
        Ascii = 0,

        /// <summary>
        /// Value is a unit as follow : 1 time of flight equals 1/12 mm.
        /// </summary>
        TimeOfFlight = 1,

        /// <summary>
        /// Value in millisecond.
        /// </summary>
        Ms = 2,

        /// <summary>
        /// Value is a percent from 0 to 100.
        /// </summary>
        Percent = 3,

        /// <summary>
        /// Value is number of cycle.
        /// </summary>
        CycleCount = 4,

        /// <summary>
        /// Value is one tenth of a second.
        /// </summary>
        TenthOfSecond = 5,

        /// <summary>
        /// Value is a simple numeric (ex: profil).
        /// </summary>
        Numeric = 6,

        /// <summary>
        /// Value is number of microsecond convert as Millisecond.
        /// </summary>
        MicroSecondAsMs = 7,

        /// <summary>
        /// Without unit.
        /// </summary>
        None = 8,

        /// <summary>
        /// Value is a percent from 0 to 255 (0% to 100%).
        /// </summary>
        Percent255 = 9,

        /// <summary>
        /// Value is a number of pulse.
        /// </summary>
        Pulse =10,

        /// <summary>
        /// Value in microsecond.
        /// </summary>
        MicroSecond = 11,

        /// <summary>
        /// NO / NC state.
        /// </summary>
        NONC = 12,

        /// <summary>
        /// Direct / Inverse state.
        /// </summary>
        DirectInverse,

        /// <summary>
        /// Detection mode value (Window, Hysteresis, Reflex, Proxi)
        /// </summary>
        DetectionMode,

        /// <summary>
        /// Loss of echo state (farthest, nearest, hold)
        /// </summary>
        LossOfEchoState,

        /// <summary>
        /// Enable / disable state.
        /// </summary>
        EnableDisable,

        /// <summary>
        /// Disable / enable state.
        /// </summary>
        DisableEnable,
        /// <summary>
        /// Value in KHz
        /// </summary>
        KHz,

        /// <summary>
        /// Noise detection state of parameter DND, value: Disabled/Enabled
        /// </summary>
        NoiseDetectionState,
    }
}
