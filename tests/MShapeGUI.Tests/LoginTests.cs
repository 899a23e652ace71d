using System.Data.SqlClient;
using Microsoft.Win32;
using MShapeGUI;
using Xunit;

namespace MShapeGUI.Tests
{
	[Collection("Anchors")]
	public class LoginTests
	{
		readonly AnchorsDatabase database;

		public LoginTests(AnchorsDatabase database)
		{
			this.database = database;
		}

		/// <summary>
		/// The fixture started with a wrong password stored: the server refused it, the login
		/// dialog was asked once, and what it returned is stored and used for the connection.
		/// </summary>
		[Fact]
		public void WrongPasswordIsRefusedAndTheLoginDialogStoresTheSettings()
		{
			DBControllerAnchorsDefinition controller = DBControllerAnchorsDefinition.Instance();
			RegistryKey settings = Registry.CurrentUser.OpenSubKey(AnchorsDatabase.SettingsKey);

			Assert.True(database.CanOpen);
			Assert.Equal(1, database.LoginDialogsShown);
			Assert.Equal(AnchorsDatabase.Encrypt(AnchorsDatabase.Password), settings.GetValue("password"));
			Assert.NotEqual(AnchorsDatabase.Password, settings.GetValue("password"));
			Assert.True(controller.GetbConfigValue("noaskparameters", false));
			Assert.Equal("anchors", controller.GetConfigValue("initial catalog"));

			SqlConnectionStringBuilder used = new SqlConnectionStringBuilder(controller.GetDirectStringConnection());
			Assert.Equal(AnchorsDatabase.Password, used.Password);
			Assert.Equal("anchors", used.UserID);
			Assert.True(controller.CanOpenDBConnection(false));

			// A wrong password is refused by the server itself.
			used.Password = "wrong";
			SqlException refused = Assert.Throws<SqlException>(delegate() { new SqlConnection(used.ConnectionString).Open(); });
			Assert.Equal(18456, refused.Number);
		}
	}
}
