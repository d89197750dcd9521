/*
 * Checks that reading and writing the reference name while communication is already in progress
 * leave the session alone. With the communication service reporting InCommunication, neither
 * command connects nor disconnects.
 */
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using MainModulePresentation.Service;
using MainModulePresentation.Views.ChangeRefName;
using Moq;
using Xunit;

namespace Presentation.Tests
{
    public class ChangeRefNameTests
    {
        [Fact]
        public void ReadAndWriteLeaveASessionThatOtherCodeHoldsOpen()
        {
            var com = new Mock<ICommunicationService>();
            // Only the state is set up; other members of the loose mocks return defaults.
            com.Setup(x => x.CurrentState).Returns(CommunicationState.InCommunication);
            var session = new Mock<IComSessionService>();
            var dialog = new ChangeRefNameViewModel(new Mock<IMessageBoxService>().Object, session.Object, new Mock<ILogService>().Object, com.Object);

            dialog.ReadCurrentRefNameCmd.Execute(null);
            dialog.WriteCurrentRefNameCmd.Execute(null);

            // Times.Never on both calls means the commands neither open nor close the session.
            session.Verify(x => x.TryConnect(It.IsAny<bool>()), Times.Never());
            session.Verify(x => x.Disconnect(), Times.Never());
        }
    }
}
