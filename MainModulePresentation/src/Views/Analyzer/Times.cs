/*
 * Time units from hours down to milliseconds, numbered from zero.
 */
namespace MainModulePresentation.Views.Analyzer
{
    using JaldeMex.XXSoftware.Common;
    
    public enum Times
    {
        Hour = 0,
        Minute = 1,
        Second = 2,
        Millisecond = 3
    }
}
