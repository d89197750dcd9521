/*
 * Lets a view model or view be asked to refresh its display.
 */
namespace MainModulePresentation.ViewModel
{
    public interface IRefreshableView
    {
        void RefreshView();
    }
}
