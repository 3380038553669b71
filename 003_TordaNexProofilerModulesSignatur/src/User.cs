using TordaNex.Utilities.Common;

namespace TordaNex.Proofiler.Modules.Signature
{
    public sealed class User : UserData
    {
        /// <summary>
        /// Creates object and sets current user credentials and name.
        /// </summary>
        public User()
        {
            SetCurrentUser();
        }

        /// <summary>
        /// Creates object and sets given user credentials and name.
        /// </summary>
        public User(string credentials, string name, string middleName, string surname, string displayName)
        {
            // Values are stored exactly as given, without checks for null or empty input.
            Credentials = credentials;
            Name = name;
            MiddleName = middleName;
            Surname = surname;
            DisplayName = displayName;
        }
        #region Methods

        /// <summary>
        /// Detects current user credentials and name and set variables.
        /// </summary>
        public void SetCurrentUser()
        {
            // Each value is read separately from the current Windows account, and calling again
            // overwrites all five fields.
            Credentials = WindowsCredentials.GetCurrentCompleteAccountName();
            Name = WindowsCredentials.GetCurrentName();
            MiddleName = WindowsCredentials.GetCurrentMiddleName();
            Surname = WindowsCredentials.GetCurrentSurname();
            DisplayName = WindowsCredentials.GetCurrentDisplayName();
        }
        public override string ToString()
        {
            // String concatenation treats null as empty, so missing values still yield ", " rather
            // than throwing; e.g. "Ann Lee" and "DOM\\alee" give "Ann Lee, DOM\\alee".
            return DisplayName + ", " + Credentials;
        }
        #endregion
    }
}
