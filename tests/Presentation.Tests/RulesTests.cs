/*
 * Tests the validation rules of two editor view models. An integer up-down editor must turn
 * invalid outside its limits and name the broken limit in its error. A parameter editor must still
 * write values after a reload caused by a parameter change has thrown.
 */
using ALVATRO.ToolPattern.Parameters;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using MainModulePresentation.ViewModel;
using Moq;
using Xunit;

namespace Presentation.Tests
{
    public class RulesTests
    {
        [Fact]
        public void UpDownEditorBreaksItsRuleOutsideItsLimits()
        {
            // The null constructor arguments are enough here, and 5 lies inside the limits 1 to
            // 10.
            var editor = new IntUpDownEditorViewModel(null, null) { MinValue = 1, MaxValue = 10, Value = 5 };
            Assert.True(editor.IsValid);

            editor.Value = 12;
            Assert.False(editor.IsValid);
            // 12 is above the maximum, so the error is expected to mention 10.
            Assert.Contains("10", editor.Error);

            editor.Value = 0;
            Assert.False(editor.IsValid);
            Assert.Contains("1", editor.Error);
        }

        [Fact]
        public void ParameterEditorStillWritesAfterAFailedReload()
        {
            var parameters = new Mock<IParameterService>();
            parameters.Setup(x => x.ParameterExists(62)).Returns(true);
            // Reading the minimum throws, so any reload of parameter 62 fails.
            parameters.Setup(x => x.ReadParameterMinValue(62)).Throws(new BusinessLogicException("No sensor is selected"));
            var editor = new ParameterEditorViewModel(62, null, new Mock<IProjectService>().Object, parameters.Object,
                new Mock<IUserSettingService>().Object, new Mock<IParametersService>().Object, null);

            // Raising ParameterChanged for address 62 makes the editor reload. The exception is
            // expected to surface from Raise, and Record.Exception captures it so the test can
            // continue.
            Assert.NotNull(Record.Exception(() => parameters.Raise(x => x.ParameterChanged += null, new ParameterEventArgs(new Parameter { Address = 62 }))));

            // After the failed reload, the string value "7" must still reach WriteParameter
            // exactly once.
            editor.Value = "7";
            parameters.Verify(x => x.WriteParameter(62, "7"), Times.Once());
        }
    }
}
