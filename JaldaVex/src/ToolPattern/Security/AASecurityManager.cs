using System;
using System.Net;
using SE.CSFrameWork.Authorization;
using SE.CSFrameWork.RbacConfiguration;
using SE.CSFrameWork.UserAuthentication;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Security;


namespace JaldaVex.ToolPattern.Security
{
	/// <summary>
	/// Provides authentication, authorization, and role-based security services
	/// </summary>
	public class AASecurityManager : ISecurityManager, IAuthorization
	{
		#region Fields

		private readonly IAuthNManager authNManager;

		#endregion


		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="rbacConfiguration">Security configuration settings</param>
		/// <param name="authNManager">Application authentication manager</param>
		public AASecurityManager(IRbacConfiguration rbacConfiguration, IAuthNManager authNManager)
		{
			try
			{
				Requires.NotNull(rbacConfiguration, "rbacConfiguration");

				Requires.NotNull(authNManager, "authNManager");

				LocalRbacConfiguration dataRbacConfiguration = rbacConfiguration as LocalRbacConfiguration;

				string dataDirectory = AppDomain.CurrentDomain.BaseDirectory;

				dataRbacConfiguration.Load(dataDirectory + @"\Data\Secconf");

				this.authNManager = authNManager;

				this.authNManager.Configuration = dataRbacConfiguration;

				AuthZManager.Configuration = dataRbacConfiguration;
			}

			catch (ArgumentNullException)
			{
				throw;
			}
			catch (System.IO.DirectoryNotFoundException)
			{
				throw;
			}
			catch (Exception exc)
			{
				throw new Exception("A problem occured during initialization of the security management:  " + exc.Message);
			}
		}

		#endregion

		#region ISecurityManager interface Members

		/// <summary>
		/// The IsAuthenticated property is used by the application to determine
		/// if the current user is authenticated.
		/// </summary>
		/// <value>
		/// True if the user is authenticated, False if not.
		/// </value>
		public bool IsAuthenticated
		{
			get
			{
				return authNManager != null && authNManager.UserAuthenticated;
			}
		}

		/// <summary>
		/// Gets the username of the authenticated user.
		/// </summary>
		/// <value>
		/// Name of user.
		/// </value>
		public string UserName
		{
			get
			{
				return authNManager.CurrentUser == null ? string.Empty : authNManager.CurrentUser.user_name;
			}
		}

		/// <summary>
		/// Gets the email address of the authenticated user.
		/// </summary>
		/// <value>
		/// Email address.
		/// </value>
		public string EmailAddress
		{
			get
			{
				return authNManager.CurrentUser == null ? string.Empty : authNManager.CurrentUser.email;
			}
		}

		/// <summary>
		/// Gets the token.
		/// </summary>
		/// <value>
		/// Token.
		/// </value>
		public string Token
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Occurs when a user logs in
		/// </summary>
		public event EventHandler LoggedIn;

		/// <summary>
		/// Occurs when a user starts logging out
		/// </summary>
		public event System.ComponentModel.CancelEventHandler LoggingOut;

		/// <summary>
		/// Occurs when a user has logged out
		/// </summary>
		public event EventHandler LoggedOut;

		/// <summary>
		/// The Authenticate method takes the string input
		/// and attempts to authenitcate it against
		/// the current user context.
		/// </summary>
		/// <param name="credential">The given network credential</param>
		/// <returns>Returns true or false depending on the authentication result.</returns>
		public bool Authenticate(NetworkCredential credential)
		{
			Requires.NotNull(credential, "credential");

			LoginResult result = authNManager.Login(credential.UserName, credential.SecurePassword);

			if (result == LoginResult.LOGGED_IN)
			{
				Event.Raise(LoggedIn, this);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Logs out the current user
		/// </summary>
		public void LogoutUser()
		{
			System.ComponentModel.CancelEventArgs cancelArgs = new System.ComponentModel.CancelEventArgs();
			Event.Raise(LoggingOut, this, cancelArgs);
			if (cancelArgs.Cancel)
			{
				return;
			}
			authNManager.Logout();
			Event.Raise(LoggedOut, this);
		}

		/// <summary>
		/// The Validate method takes the an arbitrary user identity
		/// and authenticates it against the security specification.
		/// </summary>
		/// <param name="credential">Security credentials.</param>
		/// <returns>Returns true or false depending on the authentication result.</returns>
		public bool Validate(NetworkCredential credential)
		{
			return Authenticate(credential);
		}
		#endregion

		#region IAuthorization interface Members

		/// <summary>
		///  The AuthZAdapter implementation uses the list of roles from the IIdentity
		///  object it obtains from the current user context and authorizes it with the
		///  AuthZManager class of the Agent Building Blocks Framework.  This framework
		///  class supports permissions, actions, and resources.
		///  If the permission is authorized true is returned, if not, false.
		/// </summary>
		/// <param name="permission">The permission to be authorized</param>
		/// <returns>True if authorized, false if not.</returns>
		public bool Authorize(string permission)
		{
			return authNManager.CurrentUser != null
				&& AuthZManager.Authorize(authNManager.CurrentUser.assigned_role, permission) == AuthorizedResult.AUTHORIZED;
		}

		/// <summary>
		///  The AuthZAdapter implementation uses the list of roles from the IIdentity
		///  object it obtains from the current user context and authorizes it with the
		///  AuthZManager class of the Agent Building Blocks Framework.  This framework
		///  class supports permissions, actions, and resources.
		/// </summary>
		/// <param name="resource">The resource to be authorized.</param>
		/// <param name="action">The action for the requested resource.</param>
		/// <returns>True if authorized, false if not.</returns>
		public bool Authorize(string resource, string action)
		{
			return authNManager.CurrentUser != null
				&& AuthZManager.Authorize(authNManager.CurrentUser.assigned_role, resource, action) == AuthorizedResult.AUTHORIZED;
		}
		#endregion

		#region CurrentRoleSupport Members

		/// <summary>
		/// Retrieves the current user's role set
		/// </summary>
		/// <returns>List of roles</returns>
		public System.Collections.Generic.List<string> CurrentRoles()
		{
			return authNManager.CurrentUser != null ? authNManager.CurrentUser.assigned_role : null;
		}
		#endregion
	}
}
