// Example host: plays the part of the host program that the dialogs are made for, and no more.
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using MShapeGUI;

namespace AnchorsHost
{
	static class Program
	{
		/// <summary>
		/// Usage: AnchorsHost.exe "12,7,30". Opens the anchor-type list on the given codes and prints
		/// the list the host's object holds when the dialog is closed.
		/// </summary>
		[STAThread]
		static unsafe int Main(string[] args)
		{
			object listAnchor;

			// The host's installer creates this key; the dialogs store their settings below it.
			Registry.CurrentUser.CreateSubKey("Software\\selbenex Technologies\\Design").Close();

			listAnchor = (args.Length > 0) ? args[0] : "";

			Application.EnableVisualStyles();
			DialogAnchorsList dlg = new DialogAnchorsList(&listAnchor);
			dlg.ShowDialog();

			Console.WriteLine((string)listAnchor);
			return 0;
		}
	}
}
