namespace JaldaVex.Business
{
	using System;
	
	
	/// <summary>
	///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
	/// </summary>
	// Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
	// à l'aide d'un outil, tel que ResGen ou Visual Studio.
	// Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis)
    // réexécutez ResGen avec l'option /str ou régénérez votre projet VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Messages {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Messages() {
		}
		
		/// <summary>
		///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JaldaVex.Business.Messages", typeof(Messages).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
		///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Attempting To Add Unnamed Feedback Buffer.
		/// </summary>
		internal static string AttemptingToAddUnnamedBuffer {
			get {
				return ResourceManager.GetString("AttemptingToAddUnnamedBuffer", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Bootstrapper is now being run.
		/// </summary>
		internal static string BootstrapperRun {
			get {
				return ResourceManager.GetString("BootstrapperRun", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Feedback buffer name must be a resource key.
		/// </summary>
		internal static string BufferNameMustBeResourceKey {
			get {
				return ResourceManager.GetString("BufferNameMustBeResourceKey", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Can Configure SecurityManager Only Once.
		/// </summary>
		internal static string CanConfigureOnlyOnce {
			get {
				return ResourceManager.GetString("CanConfigureOnlyOnce", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Error Adding Feedback Buffer To Provider: .
		/// </summary>
		internal static string ErrorAddingFeedbackBuffer {
			get {
				return ResourceManager.GetString("ErrorAddingFeedbackBuffer", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Error Names Do Not Match Values.
		/// </summary>
		internal static string ErrorNamesDoNotMatchValues {
			get {
				return ResourceManager.GetString("ErrorNamesDoNotMatchValues", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Message.
		/// </summary>
		internal static string Message {
			get {
				return ResourceManager.GetString("Message", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Oops while loading schema for feedback message.
		/// </summary>
		internal static string OopsWhileLoadingSchema {
			get {
				return ResourceManager.GetString("OopsWhileLoadingSchema", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Oops while validating feedback message.
		/// </summary>
		internal static string OopsWhileValidatingFeedbackMessage {
			get {
				return ResourceManager.GetString("OopsWhileValidatingFeedbackMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Source or destination state does not belong to this state machine.
		/// </summary>
		internal static string SourceOrDestinationStateDoesNotBelongToThisMachine {
			get {
				return ResourceManager.GetString("SourceOrDestinationStateDoesNotBelongToThisMachine", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Start state does not belong to this state machine.
		/// </summary>
		internal static string StartStateDoesNotBelongToThisMachine {
			get {
				return ResourceManager.GetString("StartStateDoesNotBelongToThisMachine", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Unhandled exception occured.
		/// </summary>
		internal static string UnhandledException {
			get {
				return ResourceManager.GetString("UnhandledException", resourceCulture);
			}
		}
		
		/// <summary>
		///   Recherche une chaîne localisée semblable à Wrong parameter format received by feedback buffer on event: .
		/// </summary>
		internal static string WrongParameterFormatReceivedByFeedbackBufferOnEvent {
			get {
				return ResourceManager.GetString("WrongParameterFormatReceivedByFeedbackBufferOnEvent", resourceCulture);
			}
		}
	}
}
