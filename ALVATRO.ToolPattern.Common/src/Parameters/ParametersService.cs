namespace ALVATRO.ToolPattern.Parameters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using ALVATRO.ToolPattern.Parameters.Contexts;

    /// <summary>
    /// Keeps parameter values per name and context and saves them, on every change, to an XML file in
    /// the user's application data folder (ALVATRO\Workbench\Parameters.xml), read back at construction.
    /// A parameter never set reads as the default value of the asked type.
    /// </summary>
    public class ParametersService : IParametersService
    {
        private readonly Dictionary<(string Context, string Name), string> values = new Dictionary<(string, string), string>();
        private readonly object sync = new object();
        private readonly string filePath;

        public ParametersService()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ALVATRO", "Workbench", "Parameters.xml"))
        {
        }

        internal ParametersService(string filePath)
        {
            this.filePath = filePath;
            if (File.Exists(filePath))
                foreach (XElement parameter in XDocument.Load(filePath).Root.Elements("parameter"))
                    this.values[((string)parameter.Attribute("context"), (string)parameter.Attribute("name"))] = parameter.Value;
        }

        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        public T GetValue<T>(string name)
        {
            return this.GetValue<T>(name, ParameterContexts.User);
        }

        public T GetValue<T>(string name, string context)
        {
            Requires.NotNullOrEmpty(name, nameof(name));
            string text;
            lock (this.sync)
            {
                if (!this.values.TryGetValue((context, name), out text))
                    return default(T);
            }

            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
        }

        public void SetValue(string name, object value)
        {
            this.SetValue(name, ParameterContexts.User, value);
        }

        public void SetValue(string name, string context, object value)
        {
            Requires.NotNullOrEmpty(name, nameof(name));
            string text = value == null ? null : TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
            lock (this.sync)
            {
                this.values.TryGetValue((context, name), out string old);
                if (old == text)
                    return;
                if (text == null)
                    this.values.Remove((context, name));
                else
                    this.values[(context, name)] = text;
                Directory.CreateDirectory(Path.GetDirectoryName(this.filePath));
                new XDocument(new XElement("parameters", this.values.Select(v =>
                    new XElement("parameter", new XAttribute("context", v.Key.Context ?? string.Empty), new XAttribute("name", v.Key.Name), v.Value)))).Save(this.filePath);
            }

            this.ParameterValueChanged?.Invoke(this, new ParameterValueChangedEventArgs(name));
        }
    }
}
