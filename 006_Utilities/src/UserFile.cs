/*
 * Keeps a list of User records tied to a file path and checks user names and passwords against it.
 * The path constructor tries an XML read first and falls back to binary deserialization.
 * WriteToFile always saves in binary form through GetObjectData, which stores only the user list,
 * so the path is never persisted. Equality and hashing use only the users.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Utilities
{
    [Serializable]
    public class UserFile : ISerializable
    {
        #region Private Data Members
        private List<User> _users;
        private string _userFilePath;
        #endregion

        #region Constructors
        public UserFile()
        {
            _users = new List<User>();
        }

        /// <summary>
        /// Read errors are caught at each stage and none is rethrown, so the constructor returns
        /// normally whether or not a file was loaded.
        /// </summary>
        public UserFile(string filepath)
        {
            _userFilePath = filepath;
            FileStream fs = null;

            try
            {
                // The XML attempt runs first; if it throws for any reason, the binary read below
                // is tried on the same path.
                UserFile usrFile = (UserFile)XmlUtils.DeserializeFromFile(GetType(), filepath);
                Users = usrFile.Users;
            }
            catch (Exception)
            {
                try
                {
                    // Binary deserialization goes through the ISerializable constructor, which
                    // restores only the list; _userFilePath keeps the argument given here. Closing
                    // the stream again in finally does no harm.
                    fs = new FileStream(_userFilePath, FileMode.Open);
                    fs.Seek(0, System.IO.SeekOrigin.Begin);
                    BinaryFormatter ser = new BinaryFormatter();
                    UserFile usrFile = (UserFile)ser.Deserialize(fs);
                    fs.Close();
                    _users = usrFile.Users;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }
        #endregion

        #region Public Interface
        #region Public Methods
        /// <summary>
        /// Returns the index of the first non-null user whose name matches, or -1 if none matches.
        /// string.CompareTo compares by the current culture, not ordinally.
        /// </summary>
        public int FindUser(string userName)
        {
            User usr = null;

            for (int i = 0; i < Users.Count; i++)
            {
                usr = Users[i];
                if (usr != null && usr.UserName.CompareTo(userName) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the user's index only if the name is found and the decrypted stored password
        /// matches the given one; any failure returns -1.
        /// </summary>
        public int UserAuthenticated(string userName, string password)
        {
            int iLoc = FindUser(userName);

            if (iLoc == -1)
                return -1;


            string pswd = SecurityUtils.Decrypt(Users[iLoc].EncryptedPassword);
            if (password.CompareTo(pswd) != 0)
                return -1;
            return iLoc;
        }
        #endregion

        #region Public Properties
        [XmlArray(ElementName = "Users"), XmlArrayItem(ElementName = "User")]
        public List<User> Users
        {
            get 
            {
                return _users;
            }
            // Copies the items into the existing list instead of replacing it, so references
            // already handed out stay valid. Assigning null leaves an empty list.
            set
            {
                if (_users != null)
                    _users.Clear();
                else
                    _users = new List<User>();

                if (value != null)
                {
                    _users.AddRange(value);
                }
            }
        }
        #endregion

        public void WriteToFile()
        {
            WriteToFile(_userFilePath);
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file. A null, empty or whitespace-only path
        /// writes nothing, which is what happens after the parameterless constructor. Exceptions
        /// are caught and the method returns normally either way.
        /// </summary>
        public void WriteToFile(string path)
        {
            if (String.IsNullOrEmpty(path))
                return;
            string sPath = path.Trim();
            if (String.IsNullOrEmpty(sPath))
                return;

            FileStream fs = null;
            try
            {
                fs = new FileStream(sPath, FileMode.Create);
                BinaryFormatter ser = new BinaryFormatter();
                ser.Serialize(fs, this);
                fs.Close();
            }
            catch (Exception)
            { }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }
        #endregion

        /// <summary>
        /// Requires the exact same runtime type and equal user lists; the file path is not
        /// compared, so GetHashCode uses the list as well.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o == null || o.GetType() != this.GetType())
            {
                return false;
            }

            UserFile uf = o as UserFile;
            return CollectionUtils.AreEqual(Users, uf.Users);
        }

        public override int GetHashCode()
        {
            return CollectionUtils.GetHashCode(Users);
        }

        #region ISerializable Members

        public UserFile(SerializationInfo info, StreamingContext ctxt)
        {
            this._users = (List<User>)info.GetValue("Users", typeof(List<User>));
        }
        /// <summary>
        /// Only the list is written under "Users", which the constructor above reads back by the
        /// same key.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("Users", _users);
        }
        #endregion
    }
}
