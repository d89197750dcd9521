/*
 * Builds one shared MEF composition container from the program's own assemblies and hands out
 * communication and bootloader services by contract name. The static constructor runs once, before
 * either getter is first used. Both getters map a CommunicationType to the export name "MOCK" or
 * "BOX" and return that export's instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;

using JaldeMex.XXSoftware.Common;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Communication Factory.
    /// </summary>
    internal static class CommunicationFactory
    {
        /// <summary>
        /// Log code used when an exception is caught.
        /// </summary>
        private const uint CatchExceptionLogCode = 2u;

        /// <summary>
        /// The container
        /// </summary>
        private static CompositionContainer container;

        /// <summary>
        /// Initializes the <see cref="CommunicationFactory"/> class.
        /// </summary>
        static CommunicationFactory()
        {
            // Load DLLs
            var aggregateCatalog = new AggregateCatalog();
            // The search covers the executing assembly's folder and all subfolders. Any file
            // matching the pattern is loaded, wherever it sits.
            IEnumerable<string> listDLLs = Directory.GetFiles(AsssemblyHelper.GetExecutingAssemblyDirectoryPath(), "JaldeMex.XXSoftware.*.dll", System.IO.SearchOption.AllDirectories).ToList();
            foreach (string dll in listDLLs)
            {
                // Each file has its own try block, so one assembly that fails to load or scan is
                // logged and skipped while the others still enter the catalog.
                try
                {
                    var file = Assembly.LoadFile(dll);
                    AssemblyCatalog assemblyCatalog = new AssemblyCatalog(file);
                    aggregateCatalog.Catalogs.Add(assemblyCatalog);
                }
                catch (Exception exc)
                {
                    ALVATRO.ToolPattern.Logging.Logger.Error(
                     CatchExceptionLogCode,
                     "Error while loading CommunicationFactory",
                     null,
                     exc);
                }
            }

            // The container is built even if every load failed, and an empty catalog only shows up
            // once a getter asks for an export.
            container = new CompositionContainer(aggregateCatalog);
        }

        /// <summary>
        /// Gets the communication service.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The communication service.</returns>
        public static ICommunicationService GetCommunicationService(CommunicationType type)
        {
            ICommunicationService service = null;

            switch (type)
            {
                case CommunicationType.MockCom:
                    service = container.GetExport<ICommunicationService>("MOCK").Value;
                    break;
                case CommunicationType.BoxCom:
                    service = container.GetExport<ICommunicationService>("BOX").Value;
                    break;
            }

            return service;
        }

        /// <summary>
        /// Gets the bootloader service.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The bootloader service.</returns>
        public static IBootloaderService GetBootloaderService(CommunicationType type)
        {
            IBootloaderService service = null;

            // Any type other than MockCom or BoxCom leaves service null, and BootloaderService
            // then answers every call with a default result or does nothing.
            switch (type)
            {
                case CommunicationType.MockCom:
                    service = container.GetExport<IBootloaderService>("MOCK").Value;
                    break;
                case CommunicationType.BoxCom:
                    service = container.GetExport<IBootloaderService>("BOX").Value;
                    break;
            }

            return service;
        }
    }
}
