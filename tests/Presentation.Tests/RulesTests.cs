using MainModulePresentation.ViewModel;
using Xunit;

namespace Presentation.Tests
{
    public class RulesTests
    {
        [Fact]
        public void UpDownEditorBreaksItsRuleOutsideItsLimits()
        {
            var editor = new IntUpDownEditorViewModel(null, null) { MinValue = 1, MaxValue = 10, Value = 5 };
            Assert.True(editor.IsValid);

            editor.Value = 12;
            Assert.False(editor.IsValid);
            Assert.Contains("10", editor.Error);

            editor.Value = 0;
            Assert.False(editor.IsValid);
            Assert.Contains("1", editor.Error);
        }
    }
}
