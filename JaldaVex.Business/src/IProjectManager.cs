namespace JaldaVex.Business
{
    /// <summary>
    /// Initialize the Project Manager and keep the current selected Project
    /// </summary>
    public interface IProjectManager
    {
        /// <summary>
        /// Allow to retrieve or associate a new container. A Container
        /// will contain the project to save or open.
        /// </summary>
        IProjectContainer Container { get; set; }

        /// <summary>
        /// Name of the last opened project. The name contain the entire path to open
        /// a specific element. It depend upon the container implementation.
        /// </summary>
        string ProjectName { get; }

        /// <summary>
        /// DOM initialized with the content of the Toolkit project.
        /// </summary>
        object Project { get; }

        /// <summary>
        /// Allows to open an existing toolkit project.
        /// The path contains enough information related to the 
        /// Toolkit element requested. It allow to open a component
        /// inside a package, or any other item. Also, this container
        /// can manage project file (XML wrapped) or directories containing
        /// every files.
        /// </summary>
        /// <returns>True if the project is successfully opened</returns> 
        bool OpenProject(string name);

        /// <summary>
        /// Allows to save a Toolkit project.
        /// This method will be called after you successfully Open a
        /// project.
        /// </summary>
        /// <returns>True if the project is successfully saved</returns> 
        bool SaveProject(string name);

        /// <summary>
        /// Allows to close the opened project.
        /// </summary>
        void CloseProject();

        /// <summary>
        /// Allows to open an external project.
        /// </summary>
        /// <param name="name">Name of the project to import</param>
        /// <returns>true if the project is successfully imported</returns>
        bool ImportProject(string name);

        /// <summary>
        /// Allows to export the project.
        /// </summary>
        /// <param name="name">Name of the project to export</param>
        /// <returns>true if the project is successfully export</returns>
        bool ExportProject(string name);

        /// <summary>
        /// Project saved status.
        /// </summary>
        /// <returns> true if the Project has unsaved changes </returns>
        bool IsDirty();

    }
}
