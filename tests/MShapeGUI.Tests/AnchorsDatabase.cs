using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using MShapeGUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MShapeGUI.Tests
{
	/// <summary>
	/// Shared by every test, because the library keeps one database controller per process: it
	/// starts, as a user would, with a wrong password stored and logs in through the login dialog.
	/// Needs the database and the stand-in of start-database.sh.
	/// </summary>
	public class AnchorsDatabase
	{
		public const string Password = "anchors";
		public int LoginDialogsShown;
		public bool CanOpen;

		public AnchorsDatabase()
		{
			// The key the host's installer creates, then the settings of a wrong password.
			Registry.CurrentUser.CreateSubKey("Software\\selbenex Technologies\\Design").Close();
			RegistryKey settings = Registry.CurrentUser.CreateSubKey(SettingsKey);
			settings.SetValue("user id", "anchors");
			settings.SetValue("data source", "127.0.0.1," + (Environment.GetEnvironmentVariable("ANCHORS_PORT") ?? "11433"));
			settings.SetValue("initial catalog", "anchors");
			settings.SetValue("password", Encrypt("wrong"));
			settings.SetValue("noaskparameters", "False");
			settings.Close();

			Answer.Dialogs(delegate(Form form)
			{
				DialogAnchorsLogin login = form as DialogAnchorsLogin;
				if (login != null)
				{
					LoginDialogsShown++;
					Find<TextBox>(login, "textBoxPassword").Text = Password;
					Find<CheckBox>(login, "checkBoxDontAskAgain").Checked = true;
					Find<Button>(login, "buttonLogin").PerformClick();
				}
			}, delegate()
			{
				CanOpen = DBControllerAnchorsDefinition.Instance().CanOpenDBConnection(true);
			});
		}

		public static string SettingsKey
		{
			get { return "Software\\selbenex Technologies\\Design\\MShapeGUI\\" + System.Security.Principal.WindowsIdentity.GetCurrent().Name; }
		}

		/// <summary>
		/// The password as the login dialog stores it.
		/// </summary>
		public static string Encrypt(string password)
		{
			AnchorTripleDES td3 = new AnchorTripleDES(AnchorTripleDES.Getkey(System.Security.Principal.WindowsIdentity.GetCurrent().Name), AnchorTripleDES.Getiv());
			return td3.Encrypt(password);
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}
	}

	[CollectionDefinition("Anchors")]
	public class AnchorsCollection : ICollectionFixture<AnchorsDatabase>
	{
	}

	/// <summary>
	/// Answers the modal dialogs that open while a body runs, as a user would: at each tick of a
	/// timer on the same thread the newest shown form is handed to the answer, which keeps its own
	/// steps. The answer runs after the tick, so that a dialog it opens is answered too.
	/// </summary>
	public static class Answer
	{
		public static void Dialogs(Action<Form> answer, Action body)
		{
			Exception failure = null;
			bool pending = false;
			Timer timer = new Timer();
			timer.Interval = 150;
			timer.Tick += delegate(object sender, EventArgs e)
			{
				Form newest = null;
				foreach (Form form in Application.OpenForms)
				{
					if (form.Visible && !form.IsDisposed)
						newest = form;
				}
				if (newest == null || pending)
					return;
				// After a failed step every dialog is closed, so that the body returns.
				if (failure != null)
				{
					newest.Close();
					return;
				}
				pending = true;
				newest.BeginInvoke((MethodInvoker)delegate()
				{
					pending = false;
					try
					{
						answer(newest);
					}
					catch (Exception exception)
					{
						failure = exception;
					}
				});
			};
			timer.Start();
			try
			{
				body();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			if (failure != null)
				throw new Exception("a dialog step failed", failure);
		}
	}
}
