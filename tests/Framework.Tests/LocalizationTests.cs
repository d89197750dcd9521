/*
 * Checks that the localization provider looks strings up by resource key in a given or the current
 * culture, and that a localized value object announces a culture change through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using ALVATRO.ToolPattern.Localization;
using Xunit;

public class LocalizationTests
{
    private const string FeedbackZone = "http://zallanex-electric.com/workbench/localization/FeedbackZoneResources";

    [Fact]
    public void StringsComeByResourceKeyAndFollowTheCulture()
    {
        // The resource managers read embedded resources of this assembly, loaded by name.
        Assembly resources = Assembly.Load("JaldaVex.Workbench.Resources");
        var provider = new LocalizationProvider(
            new Dictionary<string, ResourceManager>
            {
                [FeedbackZone] = new ResourceManager("JaldaVex.Workbench.Resources.FeedbackZoneResources", resources),
                ["about"] = new ResourceManager("JaldaVex.Workbench.Resources.AboutResources", resources),
            },
            new[] { new CultureInfo("en-US"), new CultureInfo("fr-FR") });
        // A localized value bound to one key and name; it follows the provider's culture instead
        // of holding a fixed string.
        ILocalizedData wordWrap = provider.GetLocalizedData(FeedbackZone, "WordWrap");
        var changed = new List<string>();
        ((INotifyPropertyChanged)wordWrap).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        provider.Culture = new CultureInfo("fr-FR");

        Assert.Equal("Word Wrap", wordWrap.Data);
        // One culture change raises exactly one notification, for Data.
        Assert.Equal(new[] { "Data" }, changed);
        // An explicit culture overrides the provider's current one, and format placeholders come
        // back unfilled.
        Assert.Equal("{0} Errors", provider.GetString(FeedbackZone, "NbErrorsMsg", CultureInfo.InvariantCulture));
        Assert.Equal("Trial License", provider.GetString("about", "Trial", provider.Culture));
        // SupportedCultures lists the two cultures given to the constructor.
        Assert.Equal(2, new List<CultureInfo>(provider.SupportedCultures).Count);
        // An unregistered resource key throws ArgumentException rather than returning a missing
        // string.
        Assert.Throws<ArgumentException>(() => provider.GetString("http://unknown", "WordWrap", provider.Culture));
    }
}
