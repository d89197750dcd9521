namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    /// Exception thrown by the user interface layer
    /// </summary>
    public class GuiException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of <see cref="GuiException"/>
        /// </summary>
        /// <param name="message">Description of the failure</param>
        public GuiException(string message) : base(message)
        {
        }
    }
}
