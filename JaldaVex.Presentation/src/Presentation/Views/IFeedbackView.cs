namespace JaldaVex.Presentation.Views
{
  /// <summary>
  /// Defines View functionality needed to provide certain feedback.
  /// </summary>
  public interface IFeedbackView
  {
    /// <summary>
    /// Goes to the source text location appropriate to the given index
    /// </summary>
    /// <param name="bufferIndex">The buffer index representing the locatation in the view</param>
    void GotoSource(int bufferIndex);
  }
}
