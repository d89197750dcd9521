/*
 * Checks that the help service picks the help page from the page id, the user's culture and the
 * current sensor, with the project, parameter and setting services mocked so that each reported
 * value can be matched to one setup.
 */
using System.Globalization;
using System.IO;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using MainModulePresentation.HelpPanel;
using Moq;
using Xunit;

namespace Presentation.Tests
{
    public class HelpServiceTests
    {
        [Fact]
        public void HelpPageFollowsPageIdLanguageAndSensor()
        {
            // The two-echo sensor is what the test expects to come back as "2_ECHO".
            var sensor = new Sensor { NbEcho = 2, Diameter = new Diameter { Size = 18 }, SensingDistance = new SensingDistance { Value = 800 } };
            // Only one output is added, and the test expects the second output mode as the text
            // "null".
            sensor.Outputs.Add(new PnpOutput());
            var project = new Mock<IProjectService>();
            project.SetupGet(x => x.HasCurrentSensor).Returns(true);
            project.SetupGet(x => x.CurrentProject).Returns(new Project { CurrentSensor = sensor });
            var parameters = new Mock<IParameterService>();
            parameters.Setup(x => x.GetCurrentSensorMode()).Returns(SensorDetectionMode.Window);
            // The farther-echoes parameter is reported as existing, and the expected value is
            // "ENABLE".
            parameters.Setup(x => x.ParameterExists(ParameterId.UseFartherEchoes)).Returns(true);
            var settings = new Mock<IUserSettingService>();
            // A fr-FR culture is expected to give the language "FR".
            settings.SetupGet(x => x.CultureALVATRO).Returns(new CultureInfo("fr-FR"));

            var page = new HelpService(project.Object, parameters.Object, settings.Object).GetHtmlPageUrl("4_detection_setting");

            // Only the file name is compared, so the folder part of the page URI is not checked.
            Assert.Equal("4_detection_setting.html", Path.GetFileName(page.PageUri.LocalPath));
            Assert.Equal("FR", page.Language);
            Assert.Equal("WINDOW", page.ModeO1);
            Assert.Equal("null", page.ModeO2);
            Assert.Equal("2_ECHO", page.EchoNumber);
            Assert.Equal("ENABLE", page.UseFartherEchoes);
            Assert.Equal("DISABLE", page.TeachMethodTabVisible);
        }
    }
}
