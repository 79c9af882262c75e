/*
 * Tests that users added through UserManagement persist at UserInfoPath and are matched on both
 * name and domain.
 */
using System;
using System.IO;
using Configuation;
using Xunit;

namespace Configuation.Tests
{
    [Collection("Machine folders")]
    public class UserManagementTests
    {
        [Fact]
        public void AddUser_IsFoundByANewInstance()
        {
            // Starting from no file keeps earlier runs from affecting the result.
            File.Delete(AppEnvironment.UserInfoPath);

            new UserManagement().AddUser("alice", "HOME");

            UserManagement users = new UserManagement();
            Assert.True(users.IsExist("alice", "HOME"));
            Assert.False(users.IsExist("alice", "WORK"));

            // A hand-written file with add elements carrying UserName and UserDomain attributes is
            // read as well.
            File.WriteAllText(AppEnvironment.UserInfoPath, "<UserInfo><add UserName=\"bob\" UserDomain=\"HOME\" /></UserInfo>");
            Assert.True(new UserManagement().IsExist("bob", "HOME"));
            File.Delete(AppEnvironment.UserInfoPath);
        }
    }
}
