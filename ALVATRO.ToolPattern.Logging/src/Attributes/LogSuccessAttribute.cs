using PostSharp.Extensibility;
using System;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
   /// <summary>
   /// Defines logging of a method or property exit, which succeeds.
   /// </summary>
   [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
   [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
   [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor, AllowMultiple = false)]
   public class LogSuccessAttribute : LogEventAttribute
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="LogSuccessAttribute"/> class.
      /// </summary>
      public LogSuccessAttribute()
      {
         // Fixed to the method-exit event id. A named EventId argument is applied after the
         // constructor and replaces it.
         this.EventId = LogEventMap.MethodExit;
      }
   }
}
