namespace ALVATRO.ToolPattern.ComponentModel
{
    using System.ComponentModel;

    /// <summary>Base of objects that announce the change of their properties.</summary>
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            Event.Raise(this.PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A service that its host initializes before use.</summary>
    public interface IInitializable
    {
    }
}
