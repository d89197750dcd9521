namespace MainModulePresentation.Views.Graph
{
    using System.Windows.Controls;
    using System.Windows;

    /// <summary>
    /// Interaction logic for ReflectorView.xaml
    /// </summary>
    public partial class ReflectorView : GraphObjectViewBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectorView"/> class.
        /// </summary>
        public ReflectorView()
        {
            this.InitializeComponent();          
        }

        /// <summary>
        /// Gets the reflector label.
        /// </summary>
        /// <value>
        /// The reflector label.
        /// </value>
        public Label ReflectorLabel
        {
            // This exposes the label so callers can set its content from outside the view.
            get
            {
                return this.LBL_reflector;
            }
        }

        /// <summary>
        /// The position depends on the text size, so it is recomputed whenever the text block is
        /// resized.
        /// </summary>
        private void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateXPosition();
        }        
    }
}
