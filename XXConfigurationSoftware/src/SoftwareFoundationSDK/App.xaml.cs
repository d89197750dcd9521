using System;
using System.Configuration;
using System.Windows;
using System.Windows.Threading;
using ALVATRO.Workbench.Generic;
using ALVATRO.Workbench.Hosting;
using JaldaVex.Business;
using Unity;

namespace SoftwareFoundationSDK
{
    /// <summary>
    /// The WPF application: starts the workbench host, which shows the shell; an unhandled
    /// exception shows the error report and ends the program.
    /// </summary>
    public partial class Application : System.Windows.Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var host = new WorkbenchHost(ConfigurationManager.AppSettings);
            host.Container.RegisterSingleton<IBrandInformation, BrandInformation>();
            host.Run(typeof(Application).Assembly);
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            new ErrorMessageView { ExceptionMessage = e.Exception.ToString() }.ShowDialog();
            Environment.Exit(1);
        }
    }
}
