using JaldeMex.XXSoftware.BusinessModel.Entity;
using System;
using System.Globalization;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Defines methods need to manage new setting and old one's.
    /// </summary>
    public interface IUserSettingService
    {
        /// <summary>
        /// Occurs when the culture GUI has been changed for the application.
        /// </summary>
        event EventHandler<ApplicationLanguageArgs> ApplicationLanguageChanged;
        /// <summary>
        /// Occurs when the GraphHelp setting changes.
        /// </summary>
        event EventHandler<UserGraphHelpArgs> GraphHelpChanged;
        /// <summary>
        /// Gets the name of the current culture parameter. It is the culture counterpart of
        /// DistanceUnitParameterName.
        /// </summary>
        string CurrentCultureParameter { get; }

        /// <summary>
        /// Gets the name of the distance unit parameter.
        /// </summary>
        string DistanceUnitParameterName { get; }

        /// <summary>
        /// Gets or sets the distance unit for the user. Only Millimeter and Inch are defined, and
        /// GetCurrentDistanceUnitLabel returns "(mm)" or "(in)" to match.
        /// </summary>
        UserDistanceUnit DistanceUnitALVATRO { get; set; }

        /// <summary>
        /// Gets or sets the GUI language. It is separate from CultureALVATRO, so the two can differ.
        /// ApplicationLanguageChanged is raised through RefreshCultureGUI.
        /// </summary>
        CultureInfo ApplicationLanguage { get; set; }

        /// <summary>
        /// Gets or sets the culture used to define current software culture.
        /// </summary>
        /// <value>Software culture</value>
        CultureInfo CultureALVATRO { get; set; }

        /// <summary>
        /// Gets or sets whether graph help is shown.
        /// </summary>
        bool GraphHelp { get; set; }

        /// <summary>
        /// Refreshes culture User interface and fire event.
        /// </summary>
        void RefreshCultureGUI();

        /// <summary>
        /// Saves as json file.
        /// This uses the DataContractJsonSerialize, to save a JSON version of the object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="repositoryName">Class name.</param>
        /// <param name="values">Settings value.</param>
        void SaveAsJsonFile<T>(string repositoryName, T values);

        /// <summary>
        /// Loads from json file.
        /// This uses the DataContractJsonSerialize, to load a JSON version of the object from a file
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="repositoryName">Name of the repository.</param>
        /// <returns></returns>
        T LoadFromJsonFile<T>(string repositoryName) where T : new();

        /// <summary>
        /// Gets the default save directory.
        /// </summary>
        /// <returns></returns>
        string GetDefaultSaveDirectory();

        /// <summary>
        /// Reads the registery key "isChangeRefNameThroughSoftwareAllowed"
        /// </summary>
        /// <returns>True if the key is set to 1, false if not</returns>
        string ReadChangeRefNameKeyFromRegistery();

        /// <summary>
        /// Gets the distance unit label, Inch it's "(in)" and Millimeter it's "(mm)"
        /// </summary>
        /// <returns>The distance unit</returns>
        string GetCurrentDistanceUnitLabel();
    }
}
