/*
 * Interface with a parameterless Show call and two read-only string properties for licensing text.
 */
using System;

namespace ALVATRO.ToolPattern.Client.About
{
	[System.CLSCompliant(false)]
	public interface IAboutManager
	{
		void Show();
		string LicenseMessage { get; }
		string GoToLicensing { get; }
	}
}
