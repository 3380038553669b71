using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

namespace TordaNex.Utilities.Common
{
  /// <summary>
  /// A Windows account ("DOMAIN\user", or "user" on this machine) looked up in its domain or in the
  /// machine's account store.
  /// </summary>
  public class WindowsCredentials : IWindowsCredentials
  {
    private readonly string m_userName;

    public WindowsCredentials(string account)
    {
      var parts = account.Split('\\');
      m_userName = parts[parts.Length - 1];
      var domain = parts.Length > 1 ? parts[0] : string.Empty;
      Context = domain.Length == 0 || string.Equals(domain, GetCurrentMachineName(), StringComparison.OrdinalIgnoreCase)
        ? new PrincipalContext(ContextType.Machine)
        : new PrincipalContext(ContextType.Domain, domain);
      User = UserPrincipal.FindByIdentity(Context, m_userName);
    }

    public PrincipalContext Context { get; }

    public UserPrincipal User { get; }

    public bool CheckUserFound() => User != null;

    public bool CheckUserLockedOut() => User != null && User.IsAccountLockedOut();

    public bool CheckUserAndPassword(SecureString securePassword)
    {
      if (User == null)
        return false;
      var bstr = Marshal.SecureStringToBSTR(securePassword);
      try
      {
        return Context.ValidateCredentials(m_userName, Marshal.PtrToStringBSTR(bstr));
      }
      finally
      {
        Marshal.ZeroFreeBSTR(bstr);
      }
    }

    /// <summary>
    /// The subdomain workaround compares the names of the user's authorization groups, which also
    /// holds for groups of another domain of the forest, where IsMemberOf fails.
    /// </summary>
    public bool IsInGroup(string groupName, bool useSubdomainWorkaround)
    {
      if (User == null)
        return false;
      if (useSubdomainWorkaround)
        return User.GetAuthorizationGroups().Any(g => string.Equals(g.Name, groupName, StringComparison.OrdinalIgnoreCase));
      var group = GroupPrincipal.FindByIdentity(Context, groupName);
      return group != null && User.IsMemberOf(group);
    }

    public string GetName() => User?.GivenName;

    public string GetMiddleName() => User?.MiddleName;

    public string GetSurname() => User?.Surname;

    public string GetDisplayName() => User?.DisplayName;

    public static string GetCurrentMachineName() => Environment.MachineName;

    /// <summary>"DOMAIN\user", or "MACHINE\user" for an account without a domain.</summary>
    public static string GetCompleteAccountName(string domain, string machine, string userName)
    {
      return (string.IsNullOrEmpty(domain) ? machine : domain) + "\\" + userName;
    }

    public static string GetCurrentCompleteAccountName() => GetCompleteAccountName(Environment.UserDomainName, GetCurrentMachineName(), Environment.UserName);

    public static string GetCurrentName() => UserPrincipal.Current?.GivenName;

    public static string GetCurrentMiddleName() => UserPrincipal.Current?.MiddleName;

    public static string GetCurrentSurname() => UserPrincipal.Current?.Surname;

    public static string GetCurrentDisplayName() => UserPrincipal.Current?.DisplayName;
  }
}
