using System;
using System.Windows;
using ALVATRO.ToolPattern.Configuration;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Hosting;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.ScreenControllers;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using ALVATRO.ToolPattern.WorkItems;
using JaldaVex.Business;
using JaldaVex.Sample.FeedbackZone.Presentation;
using JaldaVex.Utility.FeedbackZone;
using Unity;

namespace JaldaVex.Sample.FeedbackZone
{
  /// <summary>
  /// Registers what the feedback zone resolves: the error feedback provider, whose one buffer keeps
  /// the messages published on "SendToError" (FeedbackLogService), and the console tab
  /// ("ConsoleTabCC"): the error list, the output and the FDT/DTM panels, shown as tabs in the
  /// shell's bottom region.
  /// </summary>
  public class FeedbackZoneBootstrap : IBootstrap, IConfigure<IUnityContainer>
  {
    public const string InputEventName = "SendToError";
    public const string OutputEventName = "ErrorBufferOutput";
    public const string ErrorBufferName = "Errors";

    void IConfigure<IUnityContainer>.Configure(IUnityContainer container)
    {
      RegisterFeedback(container);
      RegisterConsoleTab(container);
    }

    /// <summary>
    /// The provider and the models of the three panels, each loaded with the provider.
    /// </summary>
    public static void RegisterFeedback(IUnityContainer container)
    {
      container.RegisterFactory<IFeedbackProvider>(RootWorkItemController.ErrorProviderName, c =>
      {
        var provider = new FeedbackProvider();
        provider.AddBuffer(ErrorBufferName, new FeedbackBuffer(c.Resolve<IEventBroker>()) { InputEventName = InputEventName, OutputEventName = OutputEventName });
        return provider;
      }, FactoryLifetime.Singleton);
      container.RegisterFactory<ErrorModelView>(c =>
      {
        var model = new MyErrorModelView(c.Resolve<IEventBroker>(), c.Resolve<ILocalizationProvider>());
        model.Load(c.Resolve<IFeedbackProvider>(RootWorkItemController.ErrorProviderName));
        return model;
      });
      container.RegisterFactory<OutputModelView>(c =>
      {
        var model = new OutputModelView(c.Resolve<IEventBroker>(), c.Resolve<ILocalizationProvider>());
        model.TheGridRecordDelegate = (category, message, context, token) => new FeedbackLineRecord(category, message, context, token);
        model.Load(c.Resolve<IFeedbackProvider>(RootWorkItemController.ErrorProviderName));
        return model;
      });
      container.RegisterFactory<FdtDtmModelView>(c =>
      {
        var model = new FdtDtmModelView(c.Resolve<IEventBroker>());
        model.TheGridRecordDelegate = (category, message, context, token) => new FeedbackLineRecord(category, message, context, token);
        model.Load(c.Resolve<IFeedbackProvider>(RootWorkItemController.ErrorProviderName));
        return model;
      });
    }

    /// <summary>
    /// The screens (view model and view under one name) and the controllers that show them.
    /// </summary>
    private static void RegisterConsoleTab(IUnityContainer container)
    {
      container.RegisterType<ViewModel, ConsoleTabViewModel>(ConsoleTabViewModel.ScreenName);
      container.RegisterType<FrameworkElement, ConsoleTabView>(ConsoleTabViewModel.ScreenName);
      container.RegisterType<ViewModel, ErrorViewModel>("ErrorPanel");
      container.RegisterType<FrameworkElement, ErrorView>("ErrorPanel");
      container.RegisterType<ViewModel, OutputViewModel>("OutputPanel");
      container.RegisterType<FrameworkElement, OutputView>("OutputPanel");
      container.RegisterType<ViewModel, FdtDtmViewModel>("FdtDtmPanel");
      container.RegisterType<FrameworkElement, FdtDtmView>("FdtDtmPanel");
      // One per container: resolved through the module's work item, it shows the screens of that work item.
      container.RegisterFactory<CompositeController>("ConsoleTabCC", c =>
      {
        var workItem = c.Resolve<WorkItem>();
        Func<string, string, Controller> screen = (region, name) => new SingleScreenController(workItem) { RegionName = region, ScreenName = name };
        return new CompositeController(workItem,
          screen("Bottom", ConsoleTabViewModel.ScreenName),
          screen(ConsoleTabViewModel.RegionName, "ErrorPanel"),
          screen(ConsoleTabViewModel.RegionName, "OutputPanel"),
          screen(ConsoleTabViewModel.RegionName, "FdtDtmPanel"));
      }, FactoryLifetime.Hierarchical);
    }
  }
}
