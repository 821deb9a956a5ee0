/*
 * Keeps the users of the program (one UserFile in the application data folder, first copied from
 * the Users.dat shipped next to the program, which holds the "admin" administrator) and the user
 * now logged in. Whether login is used starts from SystemSettings.IsAuthenticationEnabled; while it is
 * off every role check passes, except one that forces a login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Utilities;

namespace TalvoTor
{
    public class UserAuthenticationException : Exception
    {
        public UserAuthenticationException(string message) : base(message) { }
    }

    /// <summary>
    /// _allUsers holds a single UserFile, the one loaded in the constructor, and every method reads
    /// and writes only element 0. OnLoginChanged fires from Login with notify and from Logout when
    /// the current user changes; OnLoginEnabledChanged fires from the LoginEnabled setter.
    /// </summary>
    public class UserLoginManager
    {
        public const string UserFileName = "Users.dat";

        private List<UserFile> _allUsers = new List<UserFile>();
        private User _loggedInUser = null;
        /// <summary>
        /// Read once at construction; afterwards the LoginEnabled setter keeps this field and the
        /// setting in step.
        /// </summary>
        private bool _loginEnabled = SystemSettings.Only.IsAuthenticationEnabled;

        public event VoidDelegate OnLoginChanged;
        public event VoidDelegate OnLoginEnabledChanged;

        public UserLoginManager()
        {
            // Both paths are joined by plain concatenation, so each folder path is expected to end
            // with a separator.
            string path = SystemSettings.GetApplicationDataPath() + UserFileName;
            string shipped = SystemSettings.GetApplicationInstallPath() + UserFileName;
            // Seeds the user file only when none exists yet, so an existing file is never
            // overwritten. If neither file exists, UserFile is opened on the missing path, and the
            // check below gives it an empty list.
            if (!File.Exists(path) && File.Exists(shipped))
            {
                Directory.CreateDirectory(SystemSettings.GetApplicationDataPath());
                File.Copy(shipped, path);
            }
            UserFile file = new UserFile(path);
            // A null list becomes an empty one, so CreateUser, DeleteUser and ManageUsers can use
            // Users directly.
            if (file.Users == null) file.Users = new List<User>();
            _allUsers.Add(file);
        }

        public List<UserFile> AllUsers
        {
            get { return _allUsers; }
        }

        public bool LoginEnabled
        {
            get { return _loginEnabled; }
            set
            {
                // Assigning the current value again writes no setting and raises no event.
                if (value == _loginEnabled) return;
                _loginEnabled = value;
                SystemSettings.Only.IsAuthenticationEnabled = value;
                if (OnLoginEnabledChanged != null) OnLoginEnabledChanged();
            }
        }

        public User LoggedInUser
        {
            get { return _loggedInUser; }
        }

        public bool IsUserLoggedIn
        {
            get { return _loggedInUser != null; }
        }

        public User GetUser(string userName)
        {
            // A negative index from FindUser means no such user and gives null.
            int index = _allUsers[0].FindUser(userName);
            return index < 0 ? null : _allUsers[0].Users[index];
        }

        public bool UserAuthentication(string userName, string password)
        {
            return _allUsers[0].UserAuthenticated(userName, password) >= 0;
        }

        public bool Login(string userName, string password, bool notify)
        {
            // A failed check leaves the current login untouched.
            if (!UserAuthentication(userName, password)) return false;
            User user = GetUser(userName);
            // Reference comparison: logging in again as the same user raises no event but still
            // refreshes LastLoggedIn. That stamp is changed in memory only; this method writes no
            // file.
            bool changed = user != _loggedInUser;
            _loggedInUser = user;
            user.LastLoggedIn = DateTime.Now;
            if (changed && notify && OnLoginChanged != null) OnLoginChanged();
            return true;
        }

        public bool Login(bool forceLogin)
        {
            bool cancelled, changed;
            return Login(forceLogin, out cancelled, out changed);
        }

        public bool Login(bool forceLogin, out bool bLoginCancelledByUser, out bool bLoginChanged)
        {
            bLoginCancelledByUser = false;
            bLoginChanged = false;
            // When a user is already logged in and no login is forced, it returns true without a
            // dialog and both flags stay false.
            if (IsUserLoggedIn && !forceLogin) return true;
            UserAuthenticationForm form = new UserAuthenticationForm();
            // Cancelling sets the cancelled flag, while a wrong password returns false with that
            // flag still false, so callers can tell the two apart.
            if (form.ShowDialog() != DialogResult.OK)
            {
                bLoginCancelledByUser = true;
                return false;
            }
            User before = _loggedInUser;
            bool ok = Login(form.UserName, form.Password, true);
            // Compares the user before and after, which also catches a login that raises no event.
            bLoginChanged = before != _loggedInUser;
            return ok;
        }

        public void Logout()
        {
            // Logging out with nobody logged in raises no event.
            if (_loggedInUser == null) return;
            _loggedInUser = null;
            if (OnLoginChanged != null) OnLoginChanged();
        }

        public bool IsUserInRole(User.Role role)
        {
            // While login is disabled, every check passes. While it is enabled, nobody logged in
            // means false.
            return !LoginEnabled || (_loggedInUser != null && _loggedInUser.HasRole(role));
        }

        public bool IsUserInRole(User.Role role, bool forceLogin)
        {
            bool cancelled, changed;
            return IsUserInRole(role, forceLogin, out cancelled, out changed);
        }

        public bool IsUserInRole(User.Role role, bool forceLogin, out bool bLoginCancelledByUser, out bool bLoginChanged)
        {
            bLoginCancelledByUser = false;
            bLoginChanged = false;
            // A logged-in user with the role passes at once. Otherwise an unforced check falls
            // back to the plain one, and a forced check always shows the dialog, even while login
            // is disabled. Example: login disabled, user without the role, forceLogin true gives a
            // dialog.
            if (_loggedInUser != null && _loggedInUser.HasRole(role)) return true;
            if (!forceLogin) return IsUserInRole(role);
            return Login(true, out bLoginCancelledByUser, out bLoginChanged) && _loggedInUser.HasRole(role);
        }

        public bool CreateUser(string userName, string password, User.Role role)
        {
            // A null or empty name, or one already present, returns false and writes nothing; a
            // new user gets exactly one role.
            if (string.IsNullOrEmpty(userName) || GetUser(userName) != null) return false;
            User user = new User();
            user.UserName = userName;
            user.EncryptedPassword = SecurityUtils.Encrypt(password);
            // CreatedBy stays empty when nobody is logged in.
            user.CreatedBy = _loggedInUser != null ? _loggedInUser.UserName : string.Empty;
            user.CreatedOn = DateTime.Now;
            user.UserRoles.Add(role);
            _allUsers[0].Users.Add(user);
            _allUsers[0].WriteToFile();
            return true;
        }

        public bool ChangePassword(string userName, string password)
        {
            User user = GetUser(userName);
            if (user == null) return false;
            user.EncryptedPassword = SecurityUtils.Encrypt(password);
            user.LastEditedBy = _loggedInUser != null ? _loggedInUser.UserName : string.Empty;
            user.LastEditedOn = DateTime.Now;
            // Every change is written to the file at once.
            _allUsers[0].WriteToFile();
            return true;
        }

        public bool DeleteUser(string userName)
        {
            User user = GetUser(userName);
            if (user == null) return false;
            // Removes the very instance GetUser found, then writes the file.
            _allUsers[0].Users.Remove(user);
            _allUsers[0].WriteToFile();
            return true;
        }

        /// <summary>
        /// Edits copies of the users in UserAdministrationForm; on OK the stored list is replaced
        /// and written.
        /// </summary>
        public void ManageUsers()
        {
            List<User> copies = new List<User>();
            foreach (User user in _allUsers[0].Users)
            {
                User source = user;
                copies.Add(new User(ref source));
            }
            UserAdministrationForm form = new UserAdministrationForm();
            form.SetUsers(copies.ToArray());
            // Cancel, or a null result from GetUsers, leaves both the stored list and the file as
            // they were.
            if (form.ShowDialog() == DialogResult.OK && form.GetUsers() != null)
            {
                _allUsers[0].Users.Clear();
                // GetUsers is called again here, and the list is replaced with this second result.
                _allUsers[0].Users.AddRange(form.GetUsers());
                _allUsers[0].WriteToFile();
            }
        }
    }
}
