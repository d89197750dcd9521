namespace ALVATRO.ToolPattern.Configuration
{
    using System.Configuration;

    /// <summary>A part that configures <typeparamref name="T"/> (e.g. the container) when the host starts.</summary>
    public interface IConfigure<in T>
    {
        void Configure(T target);
    }

    /// <summary>The application's configuration file.</summary>
    public class ApplicationConfigurationAccessor
    {
        public static ApplicationConfigurationAccessor Current { get; } = new ApplicationConfigurationAccessor();

        /// <summary>The appSettings of the running program's configuration file.</summary>
        public KeyValueConfigurationCollection AppSettings()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
        }
    }
}

namespace ALVATRO.ToolPattern.Hosting
{
    /// <summary>Marks a part that the host runs at start-up.</summary>
    public interface IBootstrap
    {
    }
}
