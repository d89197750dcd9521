/*
 * Event data carrying the Project it was raised for; it is set only by the constructor.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class ProjectEventArgs : EventArgs
    {
        public Project Project { get; private set; }

        public ProjectEventArgs(Project project)
        {
            this.Project = project;
        }
    }
}
