/*
 * Keeps an in-memory copy of the action, security level and login tables, decides whether the
 * current login may perform an action, and writes edits back. The constructor loads all three
 * caches through RefreshCaches, makes the default login current and starts a timer that returns to
 * the default login once the inactivity time passes. Create and Delete calls change only the
 * dictionaries and set Dirty. Persist then rewrites the tables and reloads them. The callback
 * passed in is invoked whenever the current login may have changed.
 */
using Fenmelin.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin
{

	public class ActionsPermissionsManager
	{
        /// <summary>
        /// Set by every create and by a delete that removes something. Persist does nothing while
        /// it is false, and only a save that completes clears it.
        /// </summary>
        public bool Dirty { get; set; }

		public class Action
		{
			public string ActionId;
			public string ActionDescription;
			/// <summary>
			/// An action is permitted when this value is less than or equal to the current login's
			/// SecurityLevelId.
			/// </summary>
			public int SecurityLevelId;
		}

        /// <summary>
        /// The dictionary uses the default string comparer, so names differing only in case count
        /// as different logins.
        /// </summary>
        public bool IsLoginAvailable(string login)
        {
            return _logins.ContainsKey(login) == false;
        }

        /// <summary>
        /// Returns an empty string when there is no current login, which happens when no row was
        /// flagged as the default.
        /// </summary>
        public string GetCurrentLoginIdName()
        {
            if (_currentLoginId != null)
            {
                return _currentLoginId.UserName;
            }
            return "";
        }

        public LoginId GetDefaultLoginId()
        {
            return _defaultLoginId;
        }

        public IEnumerable<SecurityLevel> GetSecurityLevels()
        {
            return _securityLevels.Values;
        }
        public IEnumerable<LoginId> GetLoginIds()
        {
            return _logins.Values;
        }

        public IEnumerable<Action> GetActions()
        {
            return _actions.Values;
        }

        public class SecurityLevel
        {
            public int SecurityLevelId;
            public string SecurityLevelDescription;
        }

        public bool IsValidSecurityLevel(int level)
        {
            return _securityLevels.ContainsKey(level);
        }

        /// <summary>
        /// Logins and actions that still refer to the removed level keep that id.
        /// </summary>
        public void DeleteSecurityLevel(int level)
        {
            if (_securityLevels.ContainsKey(level))
            {
                _securityLevels.Remove(level);
                this.Dirty = true;
            }
        }

        public void DeleteLogin(string login)
        {
            if(_logins.ContainsKey(login))
            {
                _logins.Remove(login);
                this.Dirty = true;
            }
        }

        /// <summary>
        /// An existing login with the same name is replaced. With level -1 the new login passes
        /// only actions whose level is -1 or lower until it is given another level.
        /// </summary>
        public void CreateLogin(string login, string password)
        {
            this.Dirty = true;

            // The stored value is the string's GetHashCode result, and Login compares it the same
            // way.
            int hash = password.GetHashCode();

            LoginId id = new LoginId()
            {
                UserName = login,
                PasswordHash = hash,
                SecurityLevelId = -1,
                IsUserDefault = false
            };

            _logins[id.UserName] = id;
        }

        /// <summary>
        /// A level with the same value replaces the earlier one, description included.
        /// </summary>
        public void CreateSecurity(string name, int value)
        {
            this.Dirty = true;

            SecurityLevel id = new SecurityLevel()
            {
                SecurityLevelDescription = name,
                SecurityLevelId = value
            };

            _securityLevels[id.SecurityLevelId] = id;
        }

        /// <summary>
        /// Level and login rows are deleted and reinserted from the caches, while action rows are
        /// only updated, since actions are never created or removed here. If any statement throws,
        /// a message is shown and the method returns with Dirty still true and the caches
        /// unchanged, so the save can be tried again.
        /// </summary>
        public void Persist()
        {
            if (!this.Dirty)
                return;

            try
            {
                _dl.Execute("delete from SECURITY_LEVEL_ID");
                foreach (SecurityLevel s in _securityLevels.Values)
                {
                    _dl.InsertRecord("insert into SECURITY_LEVEL_ID (SECURITY_LEVEL_ID, SECURITY_LEVEL_DESCRIPTION) "
                        + "values(@0,@1)", 
                        s.SecurityLevelId,
                        s.SecurityLevelDescription);
                }

                _dl.Execute("delete from LOGIN_ID");
                foreach (LoginId l in _logins.Values)
                {
                    _dl.InsertRecord("insert into LOGIN_ID (LOGIN_ID, PASSWORD_HASH, SECURITY_LEVEL_ID, IS_DEFAULT_LOGIN) "
                        + "values(@0,@1,@2,@3)",
                        l.UserName,
                        l.PasswordHash,
                        l.SecurityLevelId,
                        l.IsUserDefault
                        );
                }

                foreach (Action a in _actions.Values)
                {
                    _dl.Execute("update SETUP_ACTION_ID set SECURITY_LEVEL_ID = @0 where ACTION_ID = @1",
                        a.SecurityLevelId,
                        a.ActionId);
                }
            }
            catch (Exception e)
            {
                new FenmelinException(e);
                MessageBox.Show("Error saving user permissions: " + e);
                return;
            }

            // The reload reads back what was just written and runs ValidateLogins again.
            RefreshCaches();
            this.Dirty = false;

            _permissionsChangedCallback(); //to update the user at the top right
        }

		public class LoginId
		{
			public string UserName;
			public int PasswordHash;
			public int SecurityLevelId;
			public bool IsUserDefault;
		}

		/// <summary>
		/// An unknown name or a mismatched hash returns false and leaves the current login as it
		/// was. On success the inactivity clock restarts from now.
		/// </summary>
		public bool Login(string userName, string password)
		{
			if(_logins.ContainsKey(userName) == false)
				return false;

			LoginId id = _logins[userName];

			if(password.GetHashCode() != id.PasswordHash)
				return false;

            //Login it, the password was valid.
            SetCurrentLogin(id);
            _permissionsChangedCallback();
			return true;
		}

		/// <summary>
		/// Both fields are set together so that expiry is always measured from the moment the login
		/// changed.
		/// </summary>
		private void SetCurrentLogin(LoginId newLogin)
		{
			_currentLoginId = newLogin;
			_loginTime = DateTime.Now;
		}

		/// <summary>
		/// Pushes expiry forward by a full LoginExpirationTime from now.
		/// </summary>
		public void UserActive()
		{
			_loginTime = DateTime.Now;
		}

        /// <summary>
        /// Logging out returns to the default login rather than to no login.
        /// </summary>
        public void Logout()
        {
            SetCurrentLogin(_defaultLoginId);
            _permissionsChangedCallback();
        }

        /// <summary>
        /// Actions not found in the table, and the case with no current login, are always allowed.
        /// For example, an action at level 3 is denied to a login at level 2 and allowed at level
        /// 3.
        /// </summary>
        public bool IsActionPermitted(string actionId)
        {
            if (    !_actions.ContainsKey(actionId)
                 || _currentLoginId == null)
            {
                return true;
            }
            return _actions[actionId].SecurityLevelId <= _currentLoginId.SecurityLevelId;
        }

		public ActionsPermissionsManager(BaseDb dl,
            PermissionsChangedHandler permissionsChangedCallback,
            int timeoutSeconds)
		{
            try
            {
                _dl = dl;
                _permissionsChangedCallback = permissionsChangedCallback;
                // Whole seconds only: 300 gives five minutes.
                LoginExpirationTime = new TimeSpan(0, 0, timeoutSeconds);

                RefreshCaches();

                SetCurrentLogin(_defaultLoginId); //always default on load

                // Null here means no login row had IS_DEFAULT_LOGIN set.
                if (_currentLoginId == null)
				{
					new FenmelinException("No default login found.");
					MessageBox.Show("Error - no default login has been selected.");
				}


               // The check runs every 5000 ms, so a logout can come up to five seconds after the
               // exact expiry time. This is a Windows Forms timer, so Tick runs on the UI thread.
               _checkLoggedInTime = new Timer() {Interval = 5000}; 
                _checkLoggedInTime.Tick+= CheckExpiredLogin;
                _checkLoggedInTime.Start();

                _permissionsChangedCallback(); //to update the user at the top right
            }
            catch (Exception e)
            {
                // Any failure while loading ends up here, so construction still completes with
                // whatever was loaded.
                new FenmelinException(e);
            }
		}

		/// <summary>
		/// This also applies while the default login is current. Logout resets _loginTime, so after
		/// expiry it fires again each LoginExpirationTime and invokes the callback each time.
		/// </summary>
		public void CheckExpiredLogin(object sender, EventArgs e)
		{
			if(DateTime.Now > _loginTime + LoginExpirationTime)
				Logout();
		}

        /// <summary>
        /// Levels and logins must both be loaded before ValidateLogins runs. Each loader replaces
        /// its dictionary before querying, so a failure leaves that cache empty and stops the
        /// loaders after it.
        /// </summary>
        public void RefreshCaches()
        {
            LoadActions();
            LoadSecurityLevels();
            LoadLogins();
            ValidateLogins();
        }

        /// <summary>
        /// If no login reaches the highest defined level, every login is raised to it; for levels
        /// {1, 2, 5} and a best login at 3, all logins become 5 and pass every action. This change
        /// stays in memory and does not set Dirty.
        /// </summary>
        public void ValidateLogins()
        {
            if (_securityLevels.Count == 0 || _logins.Count == 0)
                return;

            int highestSecurityLevel = _securityLevels.Keys.Max();
            int currentHighestSecurityLevel = _logins.Values.Max(s => s.SecurityLevelId);

            if (currentHighestSecurityLevel < highestSecurityLevel)
            {
                MessageBox.Show ("No user found with all permissions. Disabling permission system.");
                foreach(LoginId logid in _logins.Values)
                {
                    logid.SecurityLevelId = highestSecurityLevel;
                }
            }
        }

		private void LoadActions()
		{
			_actions = new Dictionary<string, Action>();

			try
			{
				string sql = "select ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID from SETUP_ACTION_ID";

				DataStore ds = new DataStore(_dl, sql);
				int rows = ds.Retrieve();
				for(int i = 0; i < rows; i++)
				{
					Action id = new Action()
					{
						ActionId = ds.GetString("ACTION_ID", i),
						ActionDescription = ds.GetString("ACTION_DESCRIPTION", i),
						SecurityLevelId = ds.GetInt("SECURITY_LEVEL_ID", i, -1)
					};
					// When ACTION_ID repeats, the later row wins.
					_actions[id.ActionId] = id;
				}
			}
			catch(Exception e)
			{
				throw new FenmelinException(e);
			}
		}

		private void LoadLogins()
		{
			_logins = new Dictionary<string, LoginId>();

			try
			{
				string sql = "select LOGIN_ID, PASSWORD_HASH, SECURITY_LEVEL_ID, IS_DEFAULT_LOGIN from LOGIN_ID";

				DataStore ds = new DataStore(_dl, sql);
				int rows = ds.Retrieve();
				for(int i = 0; i < rows; i++)
				{
					LoginId id = new LoginId()
					{
						UserName = ds.GetString("LOGIN_ID", i),
						PasswordHash = ds.GetInt("PASSWORD_HASH", i, -1),
						SecurityLevelId = ds.GetInt("SECURITY_LEVEL_ID", i, -1),
                        IsUserDefault = ds.GetBoolean("IS_DEFAULT_LOGIN", i, false)
					};
					// If several rows are flagged, the last one read becomes the default. If none
					// is flagged, _defaultLoginId keeps its earlier value, because nothing here
					// clears it.
					if (id.IsUserDefault)
					{
						_defaultLoginId = id;
					}
					_logins[id.UserName] = id;
				}
			}
			catch(Exception e)
			{
				throw new FenmelinException(e);
			}
		}

		private void LoadSecurityLevels()
		{
			_securityLevels = new Dictionary<int, SecurityLevel>();

			try
			{
				string sql = "select SECURITY_LEVEL_ID, SECURITY_LEVEL_DESCRIPTION from SECURITY_LEVEL_ID";

				DataStore ds = new DataStore(_dl, sql);
				int rows = ds.Retrieve();
				for(int i = 0; i < rows; i++)
				{
					SecurityLevel id = new SecurityLevel()
					{
						SecurityLevelId = ds.GetInt("SECURITY_LEVEL_ID", i, -1),
						SecurityLevelDescription = ds.GetString("SECURITY_LEVEL_DESCRIPTION", i)
					};
					_securityLevels[id.SecurityLevelId] = id;
				}
			}
			catch(Exception e)
			{
				throw new FenmelinException(e);
			}
		}

		/// <summary>
		/// Keyed by ActionId, SecurityLevelId and UserName respectively. RefreshCaches replaces
		/// these objects, so collections taken earlier from the Get methods keep the old data.
		/// </summary>
		Dictionary<string, Action> _actions = new Dictionary<string, Action>();
		Dictionary<int, SecurityLevel> _securityLevels = new Dictionary<int, SecurityLevel>();
		Dictionary<string, LoginId> _logins = new Dictionary<string, LoginId>();
		readonly BaseDb _dl;
		LoginId _defaultLoginId;
		LoginId _currentLoginId;
        public delegate void PermissionsChangedHandler();
        PermissionsChangedHandler _permissionsChangedCallback;
		/// <summary>
		/// Time of the last login change or UserActive call, which CheckExpiredLogin measures from.
		/// </summary>
		DateTime _loginTime;
		/// <summary>
		/// Read on every timer tick, so a change takes effect at the next check.
		/// </summary>
		public TimeSpan LoginExpirationTime;
		Timer _checkLoggedInTime;


	}
}
