/*
 * Zones a target can fall into relative to detection, reflector, proximity, deadband and
 * hysteresis limits.
 */
namespace MainModulePresentation.Views.Graph
{
    public enum TargetArea
    {
        None = 0,
        /// <summary>
        /// Values are implicit from here, so this is 1 and Other is 14; inserting a member shifts
        /// every later value.
        /// </summary>
        InDetectionArea,
        BetweenNearAndFar,
        BetweenForegroundAndNear,
        BetweenFarAndBackground,
        BeforeReflectorNear,
        AfterReflectorNear,
        AfterReflector,
        BeforeProximityThreshold,
        AfterProximityThreshold,
        BetweenThresholdAndHysteresisProximity,
        BetweenNearAndHysteresisNear,
        BetweenFarAndHysteresisFar,
        BetweenDeadbandAndForeground,
        Other
    }
}
