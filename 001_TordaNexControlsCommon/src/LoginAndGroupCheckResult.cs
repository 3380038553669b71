/*
 * Immutable outcome of one login-and-group check: pass or fail, the signed-in user, the group
 * checked and the comment.
 */
using TordaNex.Proofiler.Modules.Signature;

namespace TordaNex.Controls.Common
{
    public class LoginAndGroupCheckResult
    {
        /// <summary>
        /// Stores each argument as given; none is checked here.
        /// </summary>
        public LoginAndGroupCheckResult(bool success, User user, string checkedUserGroup, string comment)
        {
            Success = success;
            User = user;
            CheckedUserGroup = checkedUserGroup;
            Comment = comment;
        }

        public User User { get; private set; }

        public bool Success { get; private set; }

        public string CheckedUserGroup { get; private set; }

        public string Comment { get; private set; }
    }
}
