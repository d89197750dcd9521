using System.Linq;
using ALVATRO.ToolPattern.Parameters;
using ALVATRO.ToolPattern.WorkItems;
using Catalogue.Tests;
using JaldeMex.XXSoftware.BusinessLogic;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using Unity;
using Xunit;

/// <summary>
/// The business services as the main module registers them in the host's container, reached through the work item
/// as the root controller and the screens reach them.
/// </summary>
public class ModuleRegistrationTests
{
    [CatalogueFact]
    public void StartAndSelectionReachOneProjectThroughTheWorkItem()
    {
        var container = new UnityContainer();
        container.RegisterInstance<IParametersService>(new ParametersService());
        MainModuleModule.MainModuleModule.RegisterBusinessServices(container);
        var workItem = new WorkItem(container);

        // Shell started: a new project; Selection tab: the first sensor of the list is picked.
        workItem.GetInstance<IProjectService>().CreateNewProject();
        string reference = workItem.GetInstance<ISensorSearchService>().GetAllVisibleSensors().First().Reference;
        workItem.GetInstance<IProjectService>().SelectSensor(reference);

        Assert.Equal(reference, workItem.GetInstance<IProjectService>().CurrentProject.CurrentSensor.Reference);
        // The setting panels ask for the class itself: the same settings as the services use.
        Assert.Same(workItem.GetService<IUserSettingService>(), container.Resolve<UserSettingService>());
    }
}
