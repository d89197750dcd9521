using System;
using ALVATRO.ToolPattern.Controllers;

namespace ALVATRO.Modules.Settings.WorkItems.Root.Screens.Settings
{
    /// <summary>
    /// Defines a controller for the settings.
    /// </summary>
    /// <seealso cref="IController" />
    public interface ISettingsController : IController
    {
        /// <summary>
        /// Gets or sets last selected settings category.
        /// </summary>
        Type LastSelectedType { get; set; }

        /// <summary>
        /// Confirms reset to default.
        /// </summary>
        /// <returns>True if changes should be reset; otherwise, false.</returns>
        bool CheckReset();

        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="message">The message.</param>
        void ShowError(string message);
    }
}
