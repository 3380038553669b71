/*
 * Contract for a Windows account check: a directory principal context and user, with tests for
 * existence, lockout, password and group membership.
 */
using System.DirectoryServices.AccountManagement;
using System.Security;

namespace TordaNex.Utilities.Common
{
  public interface IWindowsCredentials
  {
    PrincipalContext Context { get; }
    UserPrincipal User { get; }

    bool CheckUserFound();
    bool CheckUserLockedOut();
    bool CheckUserAndPassword(SecureString securePassword);
    bool IsInGroup(string groupName, bool useSubdomainWorkaround);
  }
}
