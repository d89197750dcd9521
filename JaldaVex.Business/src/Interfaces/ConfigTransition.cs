/*
 * Plain holder for one transition's identifier and its source and destination state identifiers,
 * all strings; TransitionList in the string-keyed state machine interface returns these.
 */
namespace JaldaVex.Business.Interfaces
{
    public class ConfigTransition
    {
        public string TransitionId { get; set; }

        public string SourceId { get; set; }

        public string DestId { get; set; }

        public ConfigTransition(string TransitionId, string SourceId, string DestId)
        {
            this.TransitionId = TransitionId;
            this.SourceId = SourceId;
            this.DestId = DestId;
        }
    }
}
