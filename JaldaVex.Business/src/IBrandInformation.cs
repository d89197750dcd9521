namespace JaldaVex.Business
{
    /// <summary>
    /// Product branding shown in the title and About dialog; ProjectName is the only member that
    /// can be written.
    /// </summary>
    public interface IBrandInformation
    {
        /// <summary>
        /// Specifies the application manufacturer.
        /// </summary>
        string ApplicationManufacturer { get; }

        /// <summary>
        /// Specifies the application name.
        /// </summary>
        string ApplicationName { get; }
        /// <summary>
        /// Specifies the application version.
        /// </summary>
        string ApplicationVersion { get; }
        /// <summary>
        /// Specifies the application copyright.
        /// </summary>
        string ApplicationCopyright { get; }
        /// <summary>
        /// Specifies the application title.
        /// </summary>
        string ApplicationTitle { get; }
         /// <summary>
         /// Name of the current opened project. It depends upon the container implementation.
         /// </summary>
        string ProjectName { get; set; }
        /// <summary>
        /// Specifies the framework version.
        /// </summary>
        string InternalVersion { get; }

        /// <summary>
        /// Occurs when application title has changed.
        /// </summary>
        event ChangedEventHandler ApplicationTitleChanged;
     }
}
