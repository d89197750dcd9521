namespace ALVATRO.ToolPattern.Localization
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Serves the strings of the resource sets it is given, each under its resource key (e.g.
    /// "http://zallanex-electric.com/workbench/localization/FeedbackZoneResources" for the
    /// resources of the class JaldaVex.Workbench.Resources.FeedbackZoneResources).
    /// </summary>
    public class LocalizationProvider : ILocalizationProvider
    {
        private readonly IDictionary<string, ResourceManager> resources;
        private readonly List<CultureInfo> supportedCultures;
        private CultureInfo culture = CultureInfo.CurrentUICulture;

        public LocalizationProvider(IDictionary<string, ResourceManager> resources, IEnumerable<CultureInfo> supportedCultures)
        {
            Requires.NotNull(resources, nameof(resources));
            Requires.NotNull(supportedCultures, nameof(supportedCultures));
            this.resources = resources;
            this.supportedCultures = new List<CultureInfo>(supportedCultures);
        }

        public event EventHandler CultureChanged;

        public CultureInfo Culture
        {
            get { return this.culture; }
            set
            {
                Requires.NotNull(value, nameof(value));
                if (value.Equals(this.culture))
                    return;
                this.culture = value;
                Event.Raise(this.CultureChanged, this);
            }
        }

        public IEnumerable<CultureInfo> SupportedCultures => this.supportedCultures;

        public string GetString(string resourceKey, string name, CultureInfo culture)
        {
            Requires.NotNull(resourceKey, nameof(resourceKey));
            if (!this.resources.TryGetValue(resourceKey, out ResourceManager manager))
                throw new ArgumentException("Unknown resource key " + resourceKey, nameof(resourceKey));
            return manager.GetString(name, culture);
        }

        public ILocalizedData GetLocalizedData(string resourceKey, string name)
        {
            this.GetString(resourceKey, name, this.culture);
            return new LocalizedData(this, resourceKey, name);
        }

        private sealed class LocalizedData : ILocalizedData, INotifyPropertyChanged
        {
            private readonly LocalizationProvider provider;
            private readonly string resourceKey;
            private readonly string name;

            public LocalizedData(LocalizationProvider provider, string resourceKey, string name)
            {
                this.provider = provider;
                this.resourceKey = resourceKey;
                this.name = name;
                provider.CultureChanged += (s, e) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Data)));
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public object Data => this.provider.GetString(this.resourceKey, this.name, this.provider.Culture);
        }
    }
}
