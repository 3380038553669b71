/*
 * Tests the account lookups of User and WindowsCredentials against a text file of accounts. Each
 * test's constructor writes that file to a temporary path and points the TORDANEX_ACCOUNTS
 * environment variable at it. As the assertions bear out, each line holds the account, first,
 * middle and last name, display name, password, locked flag and comma-separated groups. xUnit
 * builds a new instance per test, so every test gets its own file, and Dispose deletes it.
 */
using System;
using System.IO;
using System.Security;
using TordaNex.Proofiler.Modules.Signature;
using TordaNex.Utilities.Common;
using Xunit;

namespace TordaNex.Tests.Common
{
    /// <summary>Runs against the account store's stand-in (stubs/AccountManagement).</summary>
    public class WindowsCredentialsTests : IDisposable
    {
        private readonly string m_accounts = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        /// <summary>
        /// The first account is the current one, so a new User resolves to Ann.
        /// </summary>
        private static readonly string Me = Environment.UserDomainName + "\\" + Environment.UserName;

        public WindowsCredentialsTests()
        {
            File.WriteAllLines(m_accounts, new[]
            {
                Me + "|Ann|B.|Lee|Ann Lee|secret|false|Operators",
                "CORP\\jdoe|John||Doe|John Doe|pw|false|Admins,Operators",
                "CORP\\locked|Lo||Ck|Lo Ck|pw|true|"
            });
            Environment.SetEnvironmentVariable("TORDANEX_ACCOUNTS", m_accounts);
        }

        public void Dispose() => File.Delete(m_accounts);

        /// <summary>
        /// The password checks take a SecureString, so the test text is copied into one character
        /// by character.
        /// </summary>
        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var c in text)
                secure.AppendChar(c);
            return secure;
        }

        [Fact]
        public void NewUserTakesTheCurrentAccount()
        {
            var user = new User();

            Assert.Equal(Me, user.Credentials);
            Assert.Equal("Ann", user.Name);
            Assert.Equal("B.", user.MiddleName);
            Assert.Equal("Lee", user.Surname);
            Assert.Equal("Ann Lee, " + Me, user.ToString());
        }

        [Fact]
        public void ChecksAccountsPasswordsLockOutsAndGroups()
        {
            var john = new WindowsCredentials("CORP\\jdoe");
            Assert.True(john.CheckUserFound());
            Assert.Equal("Doe", john.GetSurname());
            Assert.True(john.CheckUserAndPassword(Secure("pw")));
            Assert.False(john.CheckUserAndPassword(Secure("wrong")));
            Assert.True(john.IsInGroup("Admins", false));
            // With the second argument true, the lowercase "admins" still matches.
            Assert.True(john.IsInGroup("admins", true));
            Assert.False(new WindowsCredentials(Me).IsInGroup("Admins", false));

            Assert.False(new WindowsCredentials("CORP\\nobody").CheckUserFound());
            // The domain is part of the match: the same name under another domain is not found.
            Assert.False(new WindowsCredentials("OTHER\\jdoe").CheckUserFound());

            var locked = new WindowsCredentials("CORP\\locked");
            Assert.True(locked.CheckUserLockedOut());
            // A locked account fails even with its correct password.
            Assert.False(locked.CheckUserAndPassword(Secure("pw")));
        }

        [Fact]
        public void CompleteAccountNameFallsBackToTheMachine()
        {
            Assert.Equal("CORP\\jdoe", WindowsCredentials.GetCompleteAccountName("CORP", "PC1", "jdoe"));
            // An empty domain is replaced by the machine name.
            Assert.Equal("PC1\\jdoe", WindowsCredentials.GetCompleteAccountName("", "PC1", "jdoe"));
        }
    }
}
