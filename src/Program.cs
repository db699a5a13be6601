/*
 * Turns seven command-line switches into bools for Form1 and runs its message loop only when the
 * constructed form is not already disposed.
 */
using System;
using System.Windows.Forms;

namespace Install
{
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Form1 form = new Form1(Program.HasSwitch(args, "silent"), Program.HasSwitch(args, "license"), Program.HasSwitch(args, "plugins"), Program.HasSwitch(args, "filetypes"), Program.HasSwitch(args, "shapes"), Program.HasSwitch(args, "palettes"), Program.HasSwitch(args, "store"));
			if (!form.IsDisposed)
			{
				Application.Run(form);
			}
		}

		/// <summary>
		/// Matches whole arguments, ignoring case: "/Silent" counts, but "-silent" or "/silent:yes"
		/// do not.
		/// </summary>
		private static bool HasSwitch(string[] args, string name)
		{
			return Array.Exists(args, (string arg) => arg.Equals("/" + name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
