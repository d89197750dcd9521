/*
 * Shared string keys grouped into two nested static classes, one for property names and one for
 * event names. Each value spells out its own field name, so the key text and the field name stay
 * identical. Callers refer to them as JaldaVexConstants.Property.X or
 * JaldaVexConstants.EventName.X.
 */
using System.Diagnostics.CodeAnalysis;

namespace JaldaVex.Business.Interfaces
{
    public static class JaldaVexConstants
    {
        /// <summary>
        /// The suppressions let this public nested class keep the keyword-like name Property.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Property")]
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible",
            Justification = "Contains only constants definition, renaming Property is a breaking change")]
        public static class Property
        {
            /// <summary>
            /// Static readonly rather than const, so consumers read the current value at run time
            /// instead of a compiled-in copy.
            /// </summary>
            public static readonly string MaxItemsCount = "MaxItemsCount";
            public static readonly string ZoomValue = "ZoomValue";
            public static readonly string ZoomErrorMsg = "ZoomErrorMsg";
            public static readonly string SliderValue = "SliderValue";
            public static readonly string PredefinedValues = "PredefinedValues";
            public static readonly string IsChecked = "IsChecked";
            public static readonly string Enabled = "Enabled";
            public static readonly string ZoomContext = "ZoomContext";
            public static readonly string SelectedItem = "SelectedItem";
            public static readonly string ItemSelectorHierarchy = "ItemSelectorHierarchy";
            public static readonly string OverflowItems = "OverflowItems";
            public static readonly string ItemSelectedCommand = "ItemSelectedCommand";
            public static readonly string IsBeforeSelectedItem = "IsBeforeSelectedItem";
            public static readonly string IsSelected = "IsSelected";
        }

        /// <summary>
        /// Holds a single event-name key.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Only constants")]
        public static class EventName
        {
            public static readonly string SupportZoom = "SupportZoom";
        }
    }
}
