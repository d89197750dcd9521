using JaldeMex.XXSoftware.BusinessModel.Exception;
using Xunit;

/// <summary>
/// The sensor behind the box through CommunicationService: its reference name (the Change reference name dialog).
/// </summary>
public class LinkTests
{
    [Fact]
    public void TheReferenceNameIsReadAndChangedWhileConnected()
    {
        try
        {
            Box.Connect("XX18-1M-P");
            Box.Com.UpdateReferenceName("XX18-2M-IP");

            Assert.Equal("XX18-2M-IP", Box.Com.GetReferenceSensor());
        }
        finally
        {
            Box.Com.Disconnect();
        }

        Assert.Throws<CommunicationException>(() => Box.Com.GetReferenceSensor());
    }
}
