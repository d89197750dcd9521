using ALVATRO.ToolPattern.Parameters;
using JaldeMex.XXSoftware.BusinessLogic;
using JaldeMex.XXSoftware.DataAccess;
using Xunit;

// One XX Box (the stand-in) serves the whole test run: its tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The services the screens call, joined as the program joins them: the settings file shipped beside the
/// business logic, CommunicationFactory loading the XX Box stand-in from the output folder.
/// </summary>
internal static class Box
{
    public const string Port = "COM3";

    public static readonly ConfigurationProvider Config = new ConfigurationProvider();

    public static readonly CommunicationService Com = new CommunicationService(Config);

    public static readonly BootloaderService Boot = new BootloaderService(Config);

    /// <summary>Opens a session on the box with a sensor of that reference plugged in.</summary>
    public static void Connect(string sensorReference)
    {
        Com.COMPort = Port;
        Com.Connect();
        Com.UpdateReferenceName(sensorReference);
    }
}

/// <summary>
/// A project on the shipped catalogue with the box as its link (ProjectService, ParameterService, AnalyzerRecordService).
/// </summary>
internal sealed class Session : System.IDisposable
{
    public readonly EntityFrameworkUnitOfWork UnitOfWork = new EntityFrameworkUnitOfWork();
    public readonly UserSettingService Settings;
    public readonly ProjectService Projects;
    public readonly ParameterService Parameters;
    public readonly AnalyzerRecordService Records;

    public Session(string reference)
    {
        var alvatroParameters = new ParametersService();
        Settings = new UserSettingService(alvatroParameters);
        Projects = new ProjectService(UnitOfWork, Settings, Box.Com, alvatroParameters, new SutBrickService());
        Parameters = new ParameterService(Projects, Settings, new UndoManager(), UnitOfWork, alvatroParameters);
        Records = new AnalyzerRecordService(Projects, Parameters, Settings, Box.Config);
        Projects.CreateNewProject();
        Projects.SelectSensor(reference);
    }

    public void Dispose()
    {
        Box.Com.Disconnect();
        UnitOfWork.Dispose();
    }
}
