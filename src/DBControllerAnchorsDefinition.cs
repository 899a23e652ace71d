/*
 * Keeps one shared SQL Server connection to the anchor-definition database. It is built from four
 * login settings stored per Windows user in the current user's registry hive, with the password
 * kept encrypted. The single instance reads the settings once, builds the connection string, and
 * hands the same connection to the users and actions-log controllers. Each database operation
 * wraps its work between Start_AnchorsDefinitionDBResume, which shows the wait cursor and opens
 * the connection, and Stop_AnchorsDefinitionDBResume, which closes it and restores the cursor.
 * CanOpenDBConnection keeps showing the login dialog until the database opens or the user gives
 * up, and saves accepted settings back to the registry.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using Microsoft.Win32;
using System.Security.Principal;
using System.Windows.Forms;

namespace MShapeGUI {
    public partial class DBControllerAnchorsDefinition {

        /// <summary>
        /// Settings are read before the connection string is built. The two child controllers are
        /// created last, so they receive a connection that is already configured. Missing registry
        /// values give empty strings, and noaskparameters keeps its false default when it is
        /// absent.
        /// </summary>
        protected DBControllerAnchorsDefinition() {

            m_avoidaskparameters = false;
            sqlConnectionAnchorsDefinition = new SqlConnection();
            user_id = GetConfigValue("user id");
            data_source = GetConfigValue("data source");
            initial_catalog = GetConfigValue("initial catalog");
            password = GetConfigValue("password");
            m_avoidaskparameters = GetbConfigValue("noaskparameters", m_avoidaskparameters);
            sqlConnectionAnchorsDefinition.ConnectionString = GetStringConnection(user_id, data_source, initial_catalog, password);
            UsersDBC = new DBControllerUsers(sqlConnectionAnchorsDefinition);
            ActionsLogDBC = new DBControllerActionsLog(sqlConnectionAnchorsDefinition);
        }

        /// <summary>
        /// Creates the one instance lazily on the first call. The constructor is protected, so
        /// other code must come through here to get it.
        /// </summary>
        public static DBControllerAnchorsDefinition Instance() {
            if (_instance == null)
            {
                _instance = new DBControllerAnchorsDefinition();
            }
            return _instance;
        }

        /// <summary>
        /// Returns the shared connection itself, not a copy. A caller that opens or closes it
        /// changes the state that every other method here sees.
        /// </summary>
        public SqlConnection GetAnchorsDefinitionConnection() {
            return sqlConnectionAnchorsDefinition;
        }

        /// <summary>
        /// Writes a string value under Software, the vendor key, Design, the GUI key, and a key
        /// named after the Windows login. Only the last two levels are created when absent. If any
        /// of the first three is missing, nothing is written and no error is reported. Exceptions
        /// are printed to the console and swallowed.
        /// </summary>
        public void ChangeConfigValue(string key, string value) {
            
            RegistryKey software = null;
            RegistryKey ttkey = null;
            RegistryKey designkey = null;
            RegistryKey guikey = null;
            RegistryKey appKey = null;
            Exception exc = null;
            try {
                software = Registry.CurrentUser.OpenSubKey("Software", true);
                if (software != null) {
                    ttkey = software.OpenSubKey("selbenex Technologies", true);
                    if (ttkey != null) {
                        designkey = ttkey.OpenSubKey("Design", true);
                        if (designkey != null) {
                            guikey = designkey.OpenSubKey("MShapeGUI", true);
                            if (guikey == null) {
                                guikey = designkey.CreateSubKey("MShapeGUI");
                            }
                            if (guikey != null) {
                                appKey = guikey.OpenSubKey(WindowsIdentity.GetCurrent().Name, true);
                                if (appKey == null) {
                                    appKey = guikey.CreateSubKey(WindowsIdentity.GetCurrent().Name);
                                }
                                appKey.SetValue(key, value);
                                appKey.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception e) {
                exc = e;
                Console.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// Reads the same key path and returns the stored string. It returns an empty string when
        /// any key on the path, or the value itself, is missing. A value stored with a non-string
        /// registry type makes the cast throw.
        /// </summary>
        public string GetConfigValue(string key) {
            String value;
            RegistryKey software = null;
            RegistryKey ttkey = null;
            RegistryKey designkey = null;
            RegistryKey guikey = null;
            RegistryKey appKey = null;
            string retVal = null;
            retVal = "";
            software = Registry.CurrentUser.OpenSubKey("Software", true);
            if (software != null) {
                ttkey = software.OpenSubKey("selbenex Technologies");
                if (ttkey != null) {
                    designkey = ttkey.OpenSubKey("Design");
                    if (designkey != null) {
                        guikey = designkey.OpenSubKey("MShapeGUI");
                        if (guikey != null) {
                            appKey = guikey.OpenSubKey(WindowsIdentity.GetCurrent().Name);
                            if (appKey != null) {
                                value = (string)appKey.GetValue(key);
                                if (value != null) {
                                    retVal = value;
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds the connection string from the four settings, whose registry value names are
        /// the connection-string keywords. The stored password is the text the login dialog
        /// encrypted with AnchorTripleDES for the Windows login name, so it is decrypted here.
        /// </summary>
        public string GetStringConnection(string user_id, string data_source, string initial_catalog, string password) {
            SqlConnectionStringBuilder builder = null;
            AnchorTripleDES td3 = null;
            string clearpassword = "";

            // A null or empty stored password skips decryption and puts an empty password into the
            // string. The key derived from the login name is only needed when there is stored text
            // to decrypt.
            if (password != null && password.Length > 0) {
                td3 = new AnchorTripleDES(AnchorTripleDES.Getkey(WindowsIdentity.GetCurrent().Name),
                                          AnchorTripleDES.Getiv());
                clearpassword = td3.Decrypt(password);
            }
            // Setting keywords through the builder's indexer quotes values as needed. A password
            // containing a semicolon therefore cannot split into extra keywords.
            builder = new SqlConnectionStringBuilder();
            builder["user id"] = user_id;
            builder["data source"] = data_source;
            builder["initial catalog"] = initial_catalog;
            builder["password"] = clearpassword;
            return builder.ConnectionString;
        }

        /// <summary>
        /// Tells whether the definition database can be opened. When it cannot, the settings are
        /// asked with the login dialog, prefilled with the current ones, then stored and tried
        /// again until the database opens or the dialog is cancelled. The dialog is not shown when
        /// the user asked not to be asked again, unless bforceask is true.
        /// </summary>
        public bool CanOpenDBConnection(bool bforceask) {
            bool bcanopen = false;
            bool bask = true;
            DialogAnchorsLogin dlg = null;

            // Example: the first Open fails, the dialog returns OK, the settings are saved and
            // bask becomes true, so the loop retries with the new settings. If Open fails again
            // and the user cancels, bask stays false and the method returns false. When asking is
            // suppressed, one failed attempt ends the loop.
            while (bcanopen == false && bask == true) {
                try {
                    // An already open connection is not reopened but is still closed below. Either
                    // way, this check leaves the shared connection closed.
                    if (this.sqlConnectionAnchorsDefinition.State == ConnectionState.Closed) {
                        sqlConnectionAnchorsDefinition.ConnectionString = GetStringConnection(user_id, data_source, initial_catalog, password);
                        this.sqlConnectionAnchorsDefinition.Open();
                    }
                    this.sqlConnectionAnchorsDefinition.Close();
                    bcanopen = true;
                }
                catch (SqlException e) {
                    Console.WriteLine(e.Message);
                }
                if (bcanopen == false) {
                    // bask is cleared first, so every path except an accepted dialog ends the
                    // loop.
                    bask = false;
                    if (m_avoidaskparameters == false || bforceask == true) {
                        // The dialog receives the stored encrypted password. Whatever it returns
                        // is saved unchanged and later decrypted by GetStringConnection, so the
                        // dialog must hand back the encrypted form.
                        dlg = new DialogAnchorsLogin(WindowsIdentity.GetCurrent().Name, user_id, data_source, initial_catalog, password);
                        if (dlg.ShowDialog() == DialogResult.OK) {
                            user_id = dlg.user_id;
                            data_source = dlg.data_source;
                            initial_catalog = dlg.initial_catalog;
                            password = dlg.password;
                            // The choice to stop asking is saved with the other settings, so the
                            // constructor reads it again on the next run.
                            m_avoidaskparameters = dlg.bdonaskagain;
                            ChangeConfigValue("user id", user_id);
                            ChangeConfigValue("data source", data_source);
                            ChangeConfigValue("initial catalog", initial_catalog);
                            ChangeConfigValue("password", password);
                            ChangebConfigValue("noaskparameters", m_avoidaskparameters);
                            bask = true;
                        }
                    }
                }
            }
            return bcanopen;
        }

        /// <summary>
        /// Builds the string from the settings held in memory, which include any changes accepted
        /// in the dialog. It does not read the connection's current ConnectionString.
        /// </summary>
        public string GetDirectStringConnection() {
            string ds = GetStringConnection(user_id, data_source, initial_catalog, password);
            return ds;
        }

        /// <summary>
        /// Reads a flag from the same key as GetConfigValue. Convert.ToBoolean accepts "True" or
        /// "False" in any letter case and throws FormatException on other text. A missing value
        /// returns defVal.
        /// </summary>
        public bool GetbConfigValue(string key, bool defVal) {
            
            String value;
            RegistryKey software = null;
            RegistryKey ttkey = null;
            RegistryKey designkey = null;
            RegistryKey guikey = null;
            RegistryKey appKey = null;
            bool retVal = defVal;
            software = Registry.CurrentUser.OpenSubKey("Software", true);
            if (software != null) {
                ttkey = software.OpenSubKey("selbenex Technologies");
                if (ttkey != null)
                {
                    designkey = ttkey.OpenSubKey("Design");
                    if (designkey != null) {
                        guikey = designkey.OpenSubKey("MShapeGUI");
                        if (guikey != null) {
                            appKey = guikey.OpenSubKey(WindowsIdentity.GetCurrent().Name);
                            if (appKey != null) {
                                value = (string)appKey.GetValue(key);
                                if (value != null) {
                                    retVal = Convert.ToBoolean(value);
                                }
                            }
                        }
                    }
                }
            }
            return retVal;

        }

        /// <summary>
        /// Stores the flag as bool.ToString(), which is "True" or "False", the form GetbConfigValue
        /// parses back. The key path and error handling follow ChangeConfigValue.
        /// </summary>
        public void ChangebConfigValue(string key, bool value) {
            RegistryKey software = null;
            RegistryKey ttkey = null;
            RegistryKey designkey = null;
            RegistryKey guikey = null;
            RegistryKey appKey = null;
            Exception exc = null;
            string svalue = null;
            try
            {
                software = Registry.CurrentUser.OpenSubKey("Software", true);
                if (software != null) {
                    ttkey = software.OpenSubKey("selbenex Technologies", true);
                    if (ttkey != null) {
                        designkey = ttkey.OpenSubKey("Design", true);
                        if (designkey != null) {
                            guikey = designkey.OpenSubKey("MShapeGUI", true);
                            if (guikey == null) {
                                guikey = designkey.CreateSubKey("MShapeGUI");
                            }
                            appKey = guikey.OpenSubKey(WindowsIdentity.GetCurrent().Name, true);
                            if (guikey != null) {
                                if (appKey == null) {
                                    appKey = guikey.CreateSubKey(WindowsIdentity.GetCurrent().Name);
                                }
                                svalue = value.ToString();
                                appKey.SetValue(key, svalue);
                                appKey.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception e) {
                exc = e;
                Console.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// Opens the shared connection only when it is Closed, rebuilding the string first so the
        /// latest settings apply. Returns false when no SqlException occurs; otherwise the result
        /// comes from the wait dialog's error handler.
        /// </summary>
        public bool OpenDBConnection() {
            bool wait;
            SqlException exc = null;
            wait = false;
            try {
                ConnectionState newdbcstate = this.sqlConnectionAnchorsDefinition.State;
                if (newdbcstate == ConnectionState.Closed) {
                    sqlConnectionAnchorsDefinition.ConnectionString = GetStringConnection(user_id, data_source, initial_catalog, password);
                    this.sqlConnectionAnchorsDefinition.Open();
                }
            }
            catch (SqlException e) {
                exc = e;
                wait = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(exc);
            }
            return wait;
        }

        /// <summary>
        /// Starts a transaction on a connection that is already open and keeps it in the field for
        /// the other transaction helpers. Returns false on success and true when the connection is
        /// not open. It never opens the connection itself.
        /// </summary>
        public bool BeginDBConnectionTransaction() {

            bool retval = true;
            ConnectionState cstate = this.sqlConnectionAnchorsDefinition.State;
            if (cstate == ConnectionState.Open) {
                this.sqlTransactionAnchorsDefinition = this.sqlConnectionAnchorsDefinition.BeginTransaction();
                if (this.sqlTransactionAnchorsDefinition != null) {
                    retval = false;
                }
                else {
                    retval = true;
                }
            }
            else {
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// Attaches the stored transaction to a command. ADO.NET requires the command to use this
        /// same connection for the transaction to apply. Returns false on success, and true when
        /// the connection is not open, no transaction exists or the command is null.
        /// </summary>
        public bool SetToCommandDBConnectionTransaction(SqlCommand myCommand) {

            bool retval = true;
            ConnectionState cstate = this.sqlConnectionAnchorsDefinition.State;
            if ((cstate == ConnectionState.Open) && (this.sqlTransactionAnchorsDefinition != null) && (myCommand != null)) {
                myCommand.Transaction = this.sqlTransactionAnchorsDefinition;
                retval = false;
            }
            else {
                retval = true;
            }
            return retval;
        }


        /// <summary>
        /// Commits the stored transaction. Returns false on success and true when the connection is
        /// not open or no transaction has been started.
        /// </summary>
        public bool CommitDBConnectionTransaction() {
            bool retval = true;
            ConnectionState cstate = this.sqlConnectionAnchorsDefinition.State;
            if ((cstate == ConnectionState.Open) && (this.sqlTransactionAnchorsDefinition != null)) {
                this.sqlTransactionAnchorsDefinition.Commit();
                retval = false;
            }
            else {
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// Rolls back the stored transaction. The return convention matches
        /// CommitDBConnectionTransaction: false on success, true when nothing could be rolled back.
        /// </summary>
        public bool RollbackDBConnectionTransaction() {
            bool retval = true;

            ConnectionState cstate = this.sqlConnectionAnchorsDefinition.State;
            if ((cstate == ConnectionState.Open) && (this.sqlTransactionAnchorsDefinition != null)) {
                sqlTransactionAnchorsDefinition.Rollback();
                retval = false;
            }
            else {
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// Closes the connection only when its state is exactly Open; any other state is left
        /// alone. Returns false unless a SqlException is passed to the wait dialog's handler.
        /// </summary>
        public bool CloseDBConnection() {
            bool wait;
            SqlException exc = null;
            wait = false;
            try {
                ConnectionState newdbcstate = sqlConnectionAnchorsDefinition.State;
                if (newdbcstate == ConnectionState.Open) {
                    sqlConnectionAnchorsDefinition.Close();
                }
            }
            catch (SqlException e) {
                exc = e;
                wait = DialogDBTransactionWait.Catch_AnchorsDefinitionDBResumeError(exc);
            }
            return wait;
        }

        /// <summary>
        /// Opens the connection and registers the user name when GetIdUser returns 0, which the
        /// code treats as an unknown user. It then reads the current user id and closes the
        /// connection. The result reflects only the closing step, inverted by the negation; the
        /// outcome of opening is not checked.
        /// </summary>
        public bool OpenDBTransaction(string CurrentUserName) {


            Start_AnchorsDefinitionDBResume();
            int UIdUser = UsersDBC.GetIdUser(CurrentUserName);
            if (UIdUser == 0) {
                UsersDBC.SetIdUser(CurrentUserName);
            }
            // Get current user Id
            UIdUser = UsersDBC.GetCurrentIdUser();
            return !Stop_AnchorsDefinitionDBResume();

        }

        /// <summary>
        /// Only opens and then closes the connection, with no work in between. Returns true unless
        /// closing hit a SqlException that the wait handler reported as true.
        /// </summary>
        public bool CloseDBTransaction(string CurrentUserName) {

            Start_AnchorsDefinitionDBResume();
            return !Stop_AnchorsDefinitionDBResume();

        }

        // Start waiting for a concurrent process close the database
        public bool Start_AnchorsDefinitionDBResume() {

            // Make the cursor wait
            Cursor.Current = Cursors.WaitCursor;
            // banderine to do not more showing
            m_bInTransactionShow = true;

            // Callers in this class ignore this returned value; each operation proceeds whether or
            // not opening succeeded.
            return this.OpenDBConnection();
        }

        // Stop waiting for a concurrent process close the database
        public bool Stop_AnchorsDefinitionDBResume() {
            // The connection is closed first. The cursor is reset only when a matching Start set
            // the flag, so a second Stop without a Start leaves the cursor untouched.
            bool retval = this.CloseDBConnection();

            if (this.m_bInTransactionShow) {
                Cursor.Current = Cursors.Default;
                this.m_bInTransactionShow = false;
            }
            return retval;
        }

        /// <summary>
        /// The action code is stored as its integer value together with the current user id. The
        /// finally block closes the connection and resets the cursor even when logging throws.
        /// </summary>
        public void Log_DbTransaction(int IdAnchor, string description, DBActionsAnchorsDefinition CodeAction) {

            Start_AnchorsDefinitionDBResume();
            try {
                ActionsLogDBC.Log_DbTransaction(IdAnchor, description, (int)CodeAction, UsersDBC.GetCurrentIdUser());
            }
            finally {
                Stop_AnchorsDefinitionDBResume();
            }

        }

        /// <summary>
        /// Forwards to the users controller; this method does not open the connection itself.
        /// </summary>
        public int GetCurrentIdUser() {
            return UsersDBC.GetCurrentIdUser();
        }

        /// <summary>
        /// Forwards to the users controller; this method does not open the connection itself.
        /// </summary>
        public int GetCurrentRightsUser() {
            return UsersDBC.GetCurrentRightsUser();
        }

        /// <summary>
        /// Changes the rights for the current user id between Start and Stop. The users
        /// controller's status code is returned unchanged.
        /// </summary>
        public int ResetCurrentRightsUser(int rights) {
            Start_AnchorsDefinitionDBResume();
            int status = UsersDBC.SetRightUser(GetCurrentIdUser(), rights);
            Stop_AnchorsDefinitionDBResume();
            return status;
        }

        /// <summary>
        /// Reads the log entries for one anchor id between Start and Stop. The list is returned
        /// exactly as the actions-log controller builds it.
        /// </summary>
        public ArrayList GetFullInfoActionlogByAnchor(int num_id) {
            ArrayList actionlog_list = null;
            Start_AnchorsDefinitionDBResume();
            actionlog_list = ActionsLogDBC.GetFullInfoActionlogByAnchor(num_id);
            Stop_AnchorsDefinitionDBResume();
            return actionlog_list;
        }

        #region Variables
        // Static variables
        private static DBControllerAnchorsDefinition _instance;

        // Local attributes
        private SqlConnection sqlConnectionAnchorsDefinition;
        /// <summary>
        /// Set by BeginDBConnectionTransaction and read by the attach, commit and rollback helpers.
        /// None of those helpers clears it.
        /// </summary>
        private SqlTransaction sqlTransactionAnchorsDefinition;

        private Thread AnchorsDefinitionDBResumeWaitDialogThread;

        /// <summary>
        /// True only between a Start and the Stop that follows it. It records that the wait cursor
        /// is showing.
        /// </summary>
        private bool m_bInTransactionShow;

        private DBControllerUsers UsersDBC;

        private DBControllerActionsLog ActionsLogDBC;

        /// <summary>
        /// In-memory copies of the registry settings that every connection string is rebuilt from.
        /// password holds the encrypted text, not the clear one.
        /// </summary>
        string user_id;
        string data_source;
        string initial_catalog;
        string password;

        //We may want not to ask to the user about connections, left by defect
        private bool m_avoidaskparameters = false;

        /// <summary>
        /// We want here to put the different error codes for any action that is recorded in ActionsLogDBC
        /// </summary>
        public enum DBActionsAnchorsDefinition {
            /// <summary>
            /// These numbers are written to the action log as integers. Renumbering an existing
            /// member would change the meaning of rows already logged.
            /// </summary>
            LOGIN = 1,
            LOGOUT = 2,

            INSERT_USER = 3,  
            INSERT_IMAGE = 4,
            INSERT_POINT = 5,
            INSERT_ANCHOR = 6,

            DELETE_USER = 7,
            DELETE_IMAGE = 8,
            DELETE_POINT = 9,
            DELETE_ANCHOR = 10,

            UPDATE_USER = 11,
            UPDATE_IMAGE = 12,
            UPDATE_POINT = 13,
            UPDATE_ANCHOR = 14
        }

        #endregion Local variables



    }
}
