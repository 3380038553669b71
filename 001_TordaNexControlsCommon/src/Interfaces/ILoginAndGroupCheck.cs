/*
 * Contract with a settable group name and a Check returning LoginAndGroupCheckResult.
 */
namespace TordaNex.Controls.Common.Interfaces
{
    public interface ILoginAndGroupCheck
    {
        string? GroupName { get; set; }

        LoginAndGroupCheckResult Check();
    }
}
