namespace MainModulePresentation.Service
{
    /// <summary>
    /// Event codes of this module's screens, as the first argument of Logger.Error.
    /// </summary>
    public enum ModuleTraceCode : uint
    {
        ANALYZER,
        ADVANCED_PARAMETERS,
    }

    /// <summary>
    /// Log categories of this module's applications, as the first argument of Logger.Error.
    /// </summary>
    public static class AppCategories
    {
        public const string XXBOXApp = "XXBOXApp";
    }
}
