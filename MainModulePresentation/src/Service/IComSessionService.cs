/*
 * Contract for a connection session: try to connect, optionally keeping the session, check whether
 * a COM port is selected, read the current BoxVersion, and disconnect.
 */
namespace MainModulePresentation.Service
{
    using JaldeMex.XXSoftware.BusinessModel.Entity;

    public interface IComSessionService
    {
        bool TryConnect(bool maintainSession = false);

        bool IsComPortSelected();

        BoxVersion GetCurrentVersion();

        void Disconnect();
    }
}
