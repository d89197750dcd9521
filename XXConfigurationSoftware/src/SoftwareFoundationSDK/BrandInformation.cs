/*
 * Supplies the shell's brand strings from application settings and tracks the current project
 * name. Manufacturer, name and versions are read from configuration on each get, and the title is
 * simply the name. Setting ProjectName runs on the UI dispatcher thread, copies the name into the
 * viewport metadata if one was given, and raises ApplicationTitleChanged so listeners can refresh
 * the title.
 */
using System;
using JaldaVex.Business;
using ALVATRO.ToolPattern.Configuration;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Shell;

namespace SoftwareFoundationSDK
{
    public class BrandInformation : IBrandInformation
    {
        private string _projectName;
        private ViewPortMetadata _viewportMetadata;

        /// <summary>
        /// viewportMetadata may be null; SetProjectName then only stores the name and raises the
        /// event.
        /// </summary>
        public BrandInformation(ViewPortMetadata viewportMetadata)
        {
            _viewportMetadata = viewportMetadata;
        }

        public event ChangedEventHandler ApplicationTitleChanged;

        public string ApplicationManufacturer
        {
            get { return ApplicationConfigurationAccessor.Current.AppSettings()["ApplicationManufacturer"].Value; }
        }

        public string ApplicationName
        {
            get { return ApplicationConfigurationAccessor.Current.AppSettings()["ApplicationName"].Value; }
        }
        public string ApplicationVersion
        {
            get { return ApplicationConfigurationAccessor.Current.AppSettings()["ApplicationVersion"].Value; }
        }

        public string ApplicationCopyright
        {
            get { return string.Empty; }
        }

        public string ApplicationTitle
        {
            get { return this.ApplicationName; }
        }

        public string InternalVersion
        {
            get
            {
                string value = ApplicationConfigurationAccessor.Current.AppSettings()["InternalVersion"].Value;
                // A setting that is present but has a null value is reported as an empty string.
                if (value != null)
                {
                    return value;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Only ever reached on the UI thread, through the ProjectName setter.
        /// </summary>
        private void SetProjectName(string value)
        {
            _projectName = value;
            if (_viewportMetadata != null)
            {
                _viewportMetadata.ProjectName = _projectName;
            }
            // The null check covers the case where nothing has subscribed.
            if (ApplicationTitleChanged != null)
            {
                ApplicationTitleChanged(this, new EventArgs());
            }
        }

        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            set
            {
                // Setting the same name again does nothing, so the event is not raised.
                if (value != _projectName)
                {
                    if (UIDispatcher.Current.CheckAccess())
                    {
                        SetProjectName(value);
                    }
                    else
                    {
                        // Calls from other threads are marshalled onto the UI dispatcher before
                        // the metadata and event are touched.
                        UIDispatcher.Current.Invoke(() => { SetProjectName(value); });
                    }
                }
            }
        }
    }
}
