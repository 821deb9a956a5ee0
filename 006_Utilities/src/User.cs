/*
 * Holds one user's account fields and role list, turns the roles to and from comma-joined text,
 * ranks them by declaration order, and copies and compares whole users. SetRoles reads back what
 * GetRoleValue writes. GetRole and GetHighestRoleIndex take rank from the enum's order, so
 * reordering Role changes who outranks whom. The XmlArray attributes make XML serialization write
 * the roles as a Roles element holding Role items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Utilities
{
    /// <summary>
    /// A user of the program with the roles that gate its actions; UserFile keeps a list of them.
    /// </summary>
    [Serializable]
    public class User
    {
        /// <summary>
        /// The member order is the rank that GetRole compares. Renaming a member stops text written
        /// earlier by GetRoleValue from parsing back to that role.
        /// </summary>
        public enum Role
        {
            Operator,
            Specialist,
            Administrator,
            Maintain,
            Engineer,
            Integration,
            FieldService,
            FactoryService,
            Service,
            Manufacturer,
            Debug,
            Development,
            Automation,
            AutomationAdmin,
            DeviceEmbedded,
            DeviceCloudPrimary
        }

        private List<Role> _userRoles = new List<Role>();

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. The dates stay at DateTime.MinValue.
        /// </summary>
        public User()
        {
            UserName = string.Empty;
            EncryptedPassword = string.Empty;
            CreatedBy = string.Empty;
            LastEditedBy = string.Empty;
        }

        public User(ref User source)
        {
            CopyFrom(ref source);
        }

        public string UserName { get; set; }
        /// <summary>The password as SecurityUtils.Encrypt gives it.</summary>
        public string EncryptedPassword { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string LastEditedBy { get; set; }
        public DateTime LastEditedOn { get; set; }
        public DateTime LastLoggedIn { get; set; }

        [XmlArray(ElementName = "Roles"), XmlArrayItem(ElementName = "Role")]
        public List<Role> UserRoles
        {
            get { return _userRoles; }
            // A null value becomes an empty list, so HasRole, GetRoleValue and GetRole never meet
            // null. The getter hands out the live list, so a caller's Add changes this user.
            set { _userRoles = value ?? new List<Role>(); }
        }

        public bool HasRole(Role role)
        {
            return _userRoles.Contains(role);
        }

        /// <summary>
        /// The roles as shown in the user list, e.g. "Administrator, Operator".
        /// </summary>
        public string GetRoleValue()
        {
            // For example, [Administrator, Operator] gives "Administrator, Operator", and an empty
            // list gives "".
            return string.Join(", ", _userRoles);
        }

        /// <summary>
        /// Reads the roles back from the text GetRoleValue gives; names that are no role are skipped.
        /// </summary>
        public void SetRoles(string roles)
        {
            _userRoles = new List<Role>();
            // "Administrator, Bogus" yields [Administrator], and an empty string yields an empty
            // list. Matching is case-sensitive and duplicates are kept. A numeric piece such as
            // "2" parses as Administrator. A null argument throws.
            foreach (string name in roles.Split(','))
            {
                Role role;
                if (Enum.TryParse(name.Trim(), out role))
                    _userRoles.Add(role);
            }
        }

        /// <summary>
        /// The highest role held (roles rank in the order declared), Operator when none.
        /// </summary>
        public Role GetRole()
        {
            // For example, [Specialist, Administrator] gives Administrator. An empty list gives
            // Operator, the same as a user holding only Operator.
            Role highest = Role.Operator;
            foreach (Role role in _userRoles)
                if (role > highest)
                    highest = role;
            return highest;
        }

        public int GetHighestRoleIndex()
        {
            // The enum's numeric value, e.g. Administrator gives 2.
            return (int)GetRole();
        }

        public void CopyFrom(ref User source)
        {
            UserName = source.UserName;
            EncryptedPassword = source.EncryptedPassword;
            CreatedBy = source.CreatedBy;
            CreatedOn = source.CreatedOn;
            LastEditedBy = source.LastEditedBy;
            LastEditedOn = source.LastEditedOn;
            LastLoggedIn = source.LastLoggedIn;
            // A new list, so the roles of this user and of the source can change independently.
            _userRoles = new List<Role>(source.UserRoles);
        }

        public override bool Equals(object o)
        {
            User u = o as User;
            // The roles compare as joined text, so [Operator, Administrator] and [Administrator,
            // Operator] are unequal, and duplicates count.
            return u != null && UserName == u.UserName && EncryptedPassword == u.EncryptedPassword &&
                CreatedBy == u.CreatedBy && CreatedOn == u.CreatedOn && LastEditedBy == u.LastEditedBy &&
                LastEditedOn == u.LastEditedOn && LastLoggedIn == u.LastLoggedIn &&
                GetRoleValue() == u.GetRoleValue();
        }

        public override int GetHashCode()
        {
            // Only UserName is hashed, which matches Equals because equal users share a name.
            // Changing UserName while the user sits in a hash set or dictionary key loses it.
            return (UserName ?? string.Empty).GetHashCode();
        }
    }
}
