// Stand-in for the Windows account store and Active Directory, for the tests and tries on machines
// that have neither (Mono ships no System.DirectoryServices.AccountManagement). It holds only the
// members that TordaNex.Utilities.Common.WindowsCredentials calls, declared on the same classes as in
// the framework, and answers from a plain account list: the file named by the environment variable
// TORDANEX_ACCOUNTS, one account a line,
//   DOMAIN\user|given name|middle name|surname|display name|password|locked out (true/false)|group,group
// (DOMAIN is the machine's name for a local account). The current account is the process's user.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine = 0,
        Domain = 1,
        ApplicationDirectory = 2
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType) : this(contextType, null)
        {
        }

        public PrincipalContext(ContextType contextType, string name)
        {
            ContextType = contextType;
            Name = contextType == ContextType.Machine ? Environment.MachineName : name ?? Environment.UserDomainName;
        }

        public ContextType ContextType { get; }

        public string Name { get; }

        public bool ValidateCredentials(string userName, string password)
        {
            var account = Account.Find(Name, userName);
            return account != null && !account.LockedOut && account.Password == password;
        }

        public void Dispose()
        {
        }
    }

    public abstract class Principal
    {
        internal Principal(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string DisplayName { get; internal set; }

        public bool IsMemberOf(GroupPrincipal group)
        {
            return this is UserPrincipal user && user.Account?.Groups.Contains(group.Name, StringComparer.OrdinalIgnoreCase) == true;
        }
    }

    public abstract class AuthenticablePrincipal : Principal
    {
        internal AuthenticablePrincipal(string name) : base(name)
        {
        }

        internal Account Account { get; set; }

        public bool IsAccountLockedOut() => Account?.LockedOut == true;
    }

    public class UserPrincipal : AuthenticablePrincipal
    {
        private UserPrincipal(Account account) : base(account.UserName)
        {
            Account = account;
            GivenName = account.GivenName;
            MiddleName = account.MiddleName;
            Surname = account.Surname;
            DisplayName = account.DisplayName;
        }

        public string GivenName { get; }

        public string MiddleName { get; }

        public string Surname { get; }

        /// <summary>The process's user, with the details the account list holds for it.</summary>
        public static UserPrincipal Current
        {
            get
            {
                var account = Account.Find(Environment.UserDomainName, Environment.UserName)
                              ?? Account.Find(Environment.MachineName, Environment.UserName)
                              ?? new Account { UserName = Environment.UserName };
                return new UserPrincipal(account);
            }
        }

        public static UserPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            var account = Account.Find(context.Name, identityValue);
            return account == null ? null : new UserPrincipal(account);
        }

        public PrincipalSearchResult<Principal> GetAuthorizationGroups()
        {
            return new PrincipalSearchResult<Principal>(Account.Groups.Select(g => (Principal)new GroupPrincipal(g)));
        }
    }

    public class GroupPrincipal : Principal
    {
        internal GroupPrincipal(string name) : base(name)
        {
        }

        public static GroupPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            var name = identityValue.Split('\\').Last();
            return Account.All().Any(a => a.Groups.Contains(name, StringComparer.OrdinalIgnoreCase)) ? new GroupPrincipal(name) : null;
        }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> m_items;

        internal PrincipalSearchResult(IEnumerable<T> items)
        {
            m_items = items.ToList();
        }

        public IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();

        Collections.IEnumerator Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    /// <summary>One line of the account list.</summary>
    internal sealed class Account
    {
        public string Domain = string.Empty;
        public string UserName;
        public string GivenName;
        public string MiddleName;
        public string Surname;
        public string DisplayName;
        public string Password;
        public bool LockedOut;
        public string[] Groups = new string[0];

        public static IEnumerable<Account> All()
        {
            var path = Environment.GetEnvironmentVariable("TORDANEX_ACCOUNTS");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                yield break;
            foreach (var line in File.ReadAllLines(path).Where(l => l.Trim().Length > 0))
            {
                var f = line.Split('|');
                var name = f[0].Split('\\');
                string Field(int i) => i < f.Length && f[i].Length > 0 ? f[i] : null;
                yield return new Account
                {
                    Domain = name.Length > 1 ? name[0] : Environment.MachineName,
                    UserName = name.Last(),
                    GivenName = Field(1),
                    MiddleName = Field(2),
                    Surname = Field(3),
                    DisplayName = Field(4),
                    Password = Field(5),
                    LockedOut = string.Equals(Field(6), "true", StringComparison.OrdinalIgnoreCase),
                    Groups = Field(7)?.Split(',').Select(g => g.Trim()).ToArray() ?? new string[0]
                };
            }
        }

        /// <summary>The account "user" or "DOMAIN\user" of the given domain, or null.</summary>
        public static Account Find(string domain, string identity)
        {
            var name = identity.Split('\\');
            if (name.Length > 1)
                domain = name[0];
            return All().FirstOrDefault(a => string.Equals(a.Domain, domain, StringComparison.OrdinalIgnoreCase)
                                             && string.Equals(a.UserName, name.Last(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
