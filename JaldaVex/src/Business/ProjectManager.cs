using System;
using ALVATRO.ToolPattern;

namespace JaldaVex.Business
{
	/// <summary>
	/// ProjectManager class
	/// </summary>
	public class ProjectManager : IProjectManager
	{
		/// <summary>
		///	IProjectContainer instance
		/// </summary>
		private IProjectContainer _container;

		/// <summary>
		/// Name of the project
		/// </summary>
		private string _projectName;

		/// <summary>
		/// Project instance
		/// </summary>
		private object _project;

		/// <summary>
		/// Gets or sets the container.
		/// </summary>
		/// <value>
		/// The container.
		/// </value>
		public IProjectContainer Container
		{
			get
			{
				return _container;
			}

			set
			{
				if (_container == null)
				{
					_container = value;
				}
			}
		}

		/// <summary>
		/// Gets the name of the project.
		/// </summary>
		/// <value>
		/// The name of the project.
		/// </value>
		public string ProjectName
		{
			get { return _projectName; }
		}

		/// <summary>
		/// Gets the project.
		/// </summary>
		/// <value>
		/// The project.
		/// </value>
		public object Project
		{
			get { return _project; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectManager"/> class.
		/// </summary>
		/// <param name="container">The container.</param>
		public ProjectManager(IProjectContainer container)
		{
			this.Container = container;
		}

		/// <summary>
		/// Finds a project in the local project manager.
		/// </summary>
		/// <param name="name">The project name.</param>
		/// <returns><see langword="true"/> if the project was found.<see langword="false"/> otherwise.</returns>
		public bool OpenProject(string name)
		{
			Requires.NotNull(_container, "Container");

			if (_projectName == name)
			{
				return true;
			}

			if (!String.IsNullOrEmpty(_projectName))
			{
				// A project is already loaded
				// We unload it before loading
				this.CloseProject();
			}

			bool opened = _container.OpenProject(name);
			if (opened)
			{
				_projectName = name;
			}

			return opened;
		}

		/// <summary>
		/// Saves the project
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns><see langword="true"/> if the project was found and was unloaded. <see langword="false"/> otherwise.</returns>
		/// <exception cref="System.ArgumentNullException">Project Container is Null</exception>
		public bool SaveProject(string name)
		{
			Requires.NotNull(_container, "Container");
			Requires.NotNullOrEmpty(name, "name");

			return _container.SaveProject(name);
		}

		/// <summary>
		/// Closes the project.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Project Container is Null</exception>
		/// <exception cref="System.ArgumentException">Project Name is null or empty</exception>
		public void CloseProject()
		{
			Requires.NotNull(_container, "Container");
			Requires.NotNullOrEmpty(_projectName, "name");

			_container.CloseProject();
			_projectName = String.Empty;
			_project = null;
		}

		/// <summary>
		/// Imports the project.
		/// </summary>
		/// <param name="name">The project name.</param>
		/// <returns><see langword="true"/> if the project was found and was unloaded. <see langword="false"/> otherwise.</returns>
		public bool ImportProject(string name)
		{
			Requires.NotNull(_container, "Container");
			Requires.NotNullOrEmpty(name, "name");

			return _container.ImportProject(name);
		}

		/// <summary>
		/// Exports the project.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns><see langword="true"/> if the project was found and was unloaded. <see langword="false"/> otherwise.</returns>
		public bool ExportProject(string name)
		{
			Requires.NotNull(_container, "Container");
			Requires.NotNullOrEmpty(name, "name");

			return _container.ExportProject(name);
		}

		/// <summary>
		/// Determines whether this project manager is dirty
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
		/// </returns>
		public bool IsDirty()
		{
			Requires.NotNull(_container, "Container");

			return _container.IsDirty();
		}
	}
}
