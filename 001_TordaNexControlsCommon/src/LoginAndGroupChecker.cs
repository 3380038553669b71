/*
 * Shows a fresh login window modally per check, then packs the view model's verdict, user and
 * comment with GroupName into a result.
 */
using TordaNex.Controls.Common.Interfaces;

namespace TordaNex.Controls.Common
{
    public class LoginAndGroupChecker : ILoginAndGroupCheck
    {
        private readonly bool m_useSubDomainWorkaround;

        public LoginAndGroupChecker(string groupName, bool useSubDomainWorkaround)
        {
            GroupName = groupName;
            m_useSubDomainWorkaround = useSubDomainWorkaround;
        }

        public string GroupName { get; set; }

        public LoginAndGroupCheckResult Check()
        {
            LoginAndGroupCheckControl control = new LoginAndGroupCheckControl(GroupName, m_useSubDomainWorkaround);
            // Blocks until the window closes, so the view model state read next is final.
            control.ShowDialog();
            return new LoginAndGroupCheckResult(control.CurrentViewModel.UserIsVerifiedAndInGroup, control.CurrentViewModel.CurrentUser, GroupName, control.CurrentViewModel.Comment);
        }
    }
}
