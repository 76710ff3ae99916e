using System;
using System.Collections.Generic;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Tests.Modules;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// The user lookup by name (UserDAO.GetUser, which the login calls on one instance) on a copy of
    /// the factory database.
    /// </summary>
    [Collection("ModuleBase")]
    public class UserDAOTests
    {
        [Fact]
        public void ASecondLookupOnTheSameInstanceGivesTheUserOfThatName()
        {
            using (new FactoryDatabaseCopy("UserDAOTests"))
            {
                DateTime now = DateTime.Now;
                using (UserDAO userDao = new UserDAO())
                    Assert.True(userDao.AddUserGroup(new User { UserName = "lab1", FullName = "Lab One", IsDelete = false, IsEnable = true,
                        CreateDate = now, UpdateDate = now, CreateUser = "admin" }, new List<UserGroup>()));

                using (UserDAO userDao = new UserDAO())
                {
                    Assert.Equal("admin", userDao.GetUser("admin").UserName);
                    Assert.Equal("lab1", userDao.GetUser("lab1").UserName);
                }
            }
        }
    }
}
