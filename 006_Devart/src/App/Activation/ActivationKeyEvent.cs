using Devart.Shell;

namespace App.Activation
{
	/// <summary>
	/// Published with the activation key when a license file has been imported.
	/// </summary>
	internal class ActivationKeyEvent : ShellEvent<string>
	{
	}
}
