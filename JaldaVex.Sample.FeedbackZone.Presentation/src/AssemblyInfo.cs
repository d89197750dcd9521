using System.Runtime.CompilerServices;

// The feedback zone module builds the dated error list of this assembly (MyErrorModelView).
[assembly: InternalsVisibleTo("JaldaVex.Sample.FeedbackZone")]
