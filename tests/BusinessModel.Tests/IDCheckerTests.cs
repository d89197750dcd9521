using PrivaNex;
using Xunit;

namespace BusinessModel.Tests
{
    public class IDCheckerTests
    {
        [Theory]
        [InlineData("A-W3G5-CX9D-TW7")]   // too short
        [InlineData("A-W3G5-CX9D-TW7NN")] // too long
        [InlineData("B-W3G5-CX9D-TW7N")]  // neither activation nor entitlement
        [InlineData("A-W3G5-XX9D-TW7N")]  // neither commercial nor free
        [InlineData("AXW3G5-CX9D-TW7N")]  // dash missing
        [InlineData("A-W3G5-CX0D-TW7N")]  // character outside the alphabet
        [InlineData("A-W3G5-CX9D-TW7N")]  // the layout template: its check character does not match
        public void MalformedKeysAreRefused(string key)
        {
            Assert.Equal(0, IDChecker.idValid(key));
        }
    }
}
