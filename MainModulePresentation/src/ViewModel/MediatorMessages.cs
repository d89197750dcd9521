/*
 * Names the string keys used for mediator messages in this module.
 */
namespace MainModulePresentation.ViewModel
{
	/// <summary>
	/// A message reaches a receiver only when both sides use the same string value, so changing a
	/// value here changes which senders and receivers meet.
	/// </summary>
	public class MediatorMessages
	{
		#region Constants

		public const string EnableTab = "ENABLE_TAB";

		public const string TargetHasMovedO1 = "TARGET_HAS_MOVED_O1";
		public const string TargetHasMovedO2 = "TARGET_HAS_MOVED_O2";

		public const string DisplayInStatusBar1 = "DISPLAY_IN_STATUS_BAR_1";
		public const string DisplayInStatusBar3 = "DISPLAY_IN_STATUS_BAR_3";

		public const string SetAnalogGaugeValue = "SET_ANALOG_GAUGE_VALUE";
		public const string SetWiringImage = "SET_WIRING_IMAGE";
		/// <summary>
		/// This key and the one for output 2 differ in their string format, so neither can be built
		/// from the other.
		/// </summary>
		public const string SetYellowLedO1 = "SET_YELLOW_LED";
		public const string SetYellowLedO2 = "SET_YELLOW_LED_OUTPUT_2";
		public const string SetGreenLed = "SET_GREEN_LED";

		public const string ExecuteSaveFile = "EXECUTE_SAVE_FILE";
		public const string ShowGroundLimits = "SHOW_GROUND_LIMITS";
		public const string ShowHysteresis = "SHOW_HYSTERESIS";

		public const string ShowHelpInPanel = "SHOW_HELP_IN_PANEL";
		public const string RefreshCurrentHelpPage = "REFRESH_HELP_PAGE";

		public const string ApplicationClosing = "APPLICATION_CLOSING";
		#endregion
	}
}
