namespace JaldaVex.Business
{
    /// <summary>
    /// Storage back end behind IProjectManager; the name may point at a file, a directory or an
    /// item inside a package.
    /// </summary>
    public interface IProjectContainer
    {
        /// <summary>
        /// Allows to open an existing toolkit project.
        /// The path contains enough information related to the 
        /// Toolkit element requested. It allow to open a component
        /// inside a package, or any other item. Also, this container
        /// can manage project file (XML wrapped) or directories containing
        /// every files.
        /// </summary>
        /// <param name="name">Project name</param>
        /// <returns>True if the project is successfully opened</returns> 
        bool OpenProject(string name);

        /// <summary>
        /// Allows to save a Toolkit project.
        /// This method will be called after you successfully Open a
        /// project.
        /// </summary>
        /// <param name="path">Project name</param>
        /// <returns>True if the project is successfully saved</returns> 
        bool SaveProject(string path);

        /// <summary>
        /// Allows to close the opened project.
        /// </summary>
        void CloseProject();

        /// <summary>
        /// Allows to import additional content from an external
        /// repository.
        /// </summary>
        /// <param name="name">File to import</param>
        /// <returns>True if the project is successfully imported</returns> 
        bool ImportProject(string name);

        /// <summary>
        /// Allows to export a part of the project to an external
        /// repository.
        /// </summary>
        /// <param name="name">Path to export</param>
        /// <returns>True if the project is successfully exported</returns> 
        bool ExportProject(string name);

        /// <summary>
        /// Project saved status.
        /// </summary>
        /// <returns> true if the Project has unsaved changes </returns>
        bool IsDirty();

    }
}
