namespace ALVATRO.ToolPattern.Parameters
{
    using System;

    /// <summary>
    /// Named parameters shared by the modules, each kept per context (scope, see
    /// <see cref="Contexts.ParameterContexts"/>). The forms without context use the user's scope.
    /// </summary>
    public interface IParametersService
    {
        event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        T GetValue<T>(string name);

        T GetValue<T>(string name, string context);

        void SetValue(string name, object value);

        void SetValue(string name, string context, object value);
    }

    public class ParameterValueChangedEventArgs : EventArgs
    {
        public ParameterValueChangedEventArgs(string parameterName)
        {
            this.ParameterName = parameterName;
        }

        public string ParameterName { get; }
    }
}

namespace ALVATRO.ToolPattern.Parameters.Contexts
{
    /// <summary>The contexts a parameter value is kept under.</summary>
    public static class ParameterContexts
    {
        /// <summary>The user's own values; also the context of the calls that name none.</summary>
        public const string User = "User";
    }
}
