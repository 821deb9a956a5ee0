/*
 * Tests login, role checks and user storage on the shared instrument with login turned on. Users
 * get unique names and are deleted afterwards, and each test logs out, so the shared store and
 * session are left as they were found.
 */
using TalvoTor;
using Utilities;
using Xunit;

namespace Sonolab.Tests
{
    [Collection("Instrument")]
    public class UserTests
    {
        readonly SimInstrument _sim;
        public UserTests(SimInstrument sim)
        {
            _sim = sim;
            // Set in every constructor because the fixture is shared and SetupTests turns login
            // off.
            _sim.Instrument.LoginEnabled = true;
        }

        [Fact]
        public void ShippedAdministratorLogsInAndAWrongPasswordIsRefused()
        {
            JalreNo inst = _sim.Instrument;
            // A wrong password returns false and leaves no user logged in.
            Assert.False(inst.Login("admin", "wrong"));
            Assert.Null(inst.LoggedInUser);

            Assert.True(inst.Login("admin", "admin"));
            Assert.Equal("admin", inst.LoggedInUser.UserName);
            Assert.Equal(User.Role.Administrator, inst.UserRole);
            inst.Logout();
            Assert.Null(inst.LoggedInUser);
        }

        [Fact]
        public void ServiceActionIsRefusedToAnOperatorAndAllowedToFieldService()
        {
            JalreNo inst = _sim.Instrument;
            string op = TestMethods.UniqueName("op"), service = TestMethods.UniqueName("fs");
            inst.CreateUser(op, "pw1", User.Role.Operator);
            inst.CreateUser(service, "pw2", User.Role.FieldService);
            try
            {
                // The second Login switches user without a Logout in between.
                inst.Login(op, "pw1");
                // The transducer setter checks the logged-in role and throws for an Operator.
                Assert.Throws<UserAuthenticationException>(() => inst.TransducerType = TransducerTypeEnum.Flat);
                inst.Login(service, "pw2");
                inst.TransducerType = TransducerTypeEnum.Flat;
                Assert.Equal(TransducerTypeEnum.Flat, inst.TransducerType);
            }
            finally
            {
                inst.Logout();
                inst.DeleteUser(op);
                inst.DeleteUser(service);
            }
        }

        [Fact]
        public void UsersAddedChangedAndDeletedAreKeptAcrossARestart()
        {
            JalreNo inst = _sim.Instrument;
            string added = TestMethods.UniqueName("new"), removed = TestMethods.UniqueName("old");
            // Users are created while the shipped administrator is logged in.
            inst.Login("admin", "admin");
            try
            {
                Assert.True(inst.CreateUser(added, "first", User.Role.Specialist));
                Assert.True(inst.CreateUser(removed, "pw", User.Role.Operator));
                Assert.True(inst.ChangePassword(added, "second"));
                Assert.True(inst.DeleteUser(removed));
            }
            finally { inst.Logout(); }

            // A new manager reads the stored users, so the old password must fail and the new one
            // must succeed.
            UserLoginManager restarted = new UserLoginManager();
            Assert.Null(restarted.GetUser(removed));
            Assert.False(restarted.Login(added, "first", true));
            Assert.True(restarted.Login(added, "second", true));
            Assert.True(restarted.IsUserInRole(User.Role.Specialist));
            inst.DeleteUser(added);
        }
    }
}
