using ALVATRO.ToolPattern.Modularity;                  //Required to implement IModule, Module base class 
using System;

namespace JaldaVex.Sample.FeedbackZone
{
  [CLSCompliant(false)]
  public class FeedbackZoneModule : Module
  {
    /// <summary>
    /// Only hands the module context to the Module base class; this module adds no setup of its
    /// own.
    /// </summary>
    public FeedbackZoneModule(ModuleContext context)
      : base(context)
    {
     
    }
  }
}
