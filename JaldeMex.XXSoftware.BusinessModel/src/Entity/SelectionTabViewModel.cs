/*
 * Internal, so usable only inside this assembly; it holds no state and does nothing.
 */
namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    internal class SelectionTabViewModel
    {
        public SelectionTabViewModel()
        {
        }
    }
}
