// Framework namespaces that MenuItem.cs imports but takes no type from.
namespace ALVATRO.ToolPattern.WorkItems { }
namespace ALVATRO.ToolPattern.Presentation.Shell.Extensibility { }
namespace ALVATRO.ToolPattern.Presentation.ViewModels { }
namespace ALVATRO.ToolPattern.Presentation.Views { }
