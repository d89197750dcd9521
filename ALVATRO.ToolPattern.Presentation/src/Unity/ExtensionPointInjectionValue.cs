/*
 * Lets a Unity registration fill a constructor parameter with an extension point. At resolve time
 * it fetches IExtensibilityManager from the container and calls its generic GetExtensionPoint,
 * closed over itemType, with the stored contract URI.
 */
using System;
using System.Reflection;
using ALVATRO.ToolPattern.Extensibility;
using Unity;
using Unity.Injection;
using Unity.Resolution;

namespace ALVATRO.ToolPattern.Unity
{
    /// <summary>
    /// Constructor argument of a Unity registration: the extension point of a contract, taken from
    /// the container's IExtensibilityManager, whose items are of itemType.
    /// </summary>
    public class ExtensionPointInjectionValue : ParameterBase, IResolverFactory<ParameterInfo>, IResolverFactory<Type>
    {
        /// <summary>
        /// Looked up once by name; MakeGenericMethod below needs it to have exactly one type
        /// parameter.
        /// </summary>
        private static readonly MethodInfo GetExtensionPoint = typeof(IExtensibilityManager).GetMethod("GetExtensionPoint");
        private readonly Type itemType;
        private readonly string contractUri;

        public ExtensionPointInjectionValue(Type extensionPointType, Type itemType, string contractUri)
            : base(extensionPointType)
        {
            Requires.NotNull(itemType, "itemType");
            Requires.NotNullOrEmpty(contractUri, "contractUri");
            this.itemType = itemType;
            this.contractUri = contractUri;
        }

        public ResolveDelegate<TContext> GetResolver<TContext>(ParameterInfo info) where TContext : IResolveContext
        {
            // Parameter injection uses the parameter's declared type, so both paths share one
            // resolver.
            return GetResolver<TContext>(info.ParameterType);
        }

        public ResolveDelegate<TContext> GetResolver<TContext>(Type type) where TContext : IResolveContext
        {
            return (ref TContext context) =>
            {
                var manager = (IExtensibilityManager)context.Resolve(typeof(IExtensibilityManager), null);
                // Reflection is needed because itemType is known only at run time; the result
                // comes back as object.
                return GetExtensionPoint.MakeGenericMethod(itemType).Invoke(manager, new object[] { contractUri });
            };
        }
    }
}
