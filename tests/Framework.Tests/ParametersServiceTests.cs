/*
 * Checks that parameter values are stored per context in an XML file, are read back by a new
 * service on the same path, and raise a change event.
 */
using System.Collections.Generic;
using System.IO;
using ALVATRO.ToolPattern.Parameters;
using Xunit;

public class ParametersServiceTests
{
    [Fact]
    public void ValuesAreKeptPerContextRaiseOnChangeAndSurviveARestart()
    {
        // A random folder name gives each run its own file in a directory that does not exist yet.
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Parameters.xml");
        var service = new ParametersService(file);
        var changed = new List<string>();
        service.ParameterValueChanged += (s, e) => changed.Add(e.ParameterName);

        service.SetValue("unit", 2);
        service.SetValue("unit", "Default", 5);
        service.SetValue("unit", "User", 2);

        // A second service on the same path sees the values, so they reached the file.
        var reloaded = new ParametersService(file);
        Assert.Equal(2, reloaded.GetValue<int>("unit", "User"));
        Assert.Equal(5, reloaded.GetValue<int>("unit", "Default"));
        // A name never set gives null.
        Assert.Null(reloaded.GetValue<string>("culture"));
        // Three writes yield two notifications, so one of them raised none.
        Assert.Equal(new[] { "unit", "unit" }, changed);
    }
}
