/*
 * Runs a login dialog that checks a Windows account in stages and closes only when every stage
 * passes. DoAcceptCmd checks that the entered account exists, fills CurrentUser, checks the
 * password taken from the PasswordBox, runs each added validity check, and then tests group
 * membership. The first failure stops the chain and leaves an invariant and a translated message
 * in CredentialsNotValid and CredentialsNotValidTranslated. The view supplies the PasswordBox and
 * the close command, and Accept is enabled only while user name, password and comment are all
 * non-blank.
 */
using TordaNex.Controls.Common.Commands;
using TordaNex.Proofiler.Modules.Signature;
using TordaNex.Utilities.Common;
using TordaNex.Utilities.Contracts;
using TordaNex.Utilities.Localization;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace TordaNex.Controls.Common.ViewModels
{
    public class LoginAndGroupCheckViewModel : ViewModelBase
    {
        /// <summary>
        /// A null or empty group name gives the plain Login title; any other name is appended after
        /// the localized "Login as " prefix. UserValidityChecks starts empty, so callers add checks
        /// after construction.
        /// </summary>
        public LoginAndGroupCheckViewModel(string groupName, bool useSubDomainWorkaround, RelayCommand closeCmd, PasswordBox passwordBox, string customText = "")
        {
            CloseCmd = closeCmd;

            _groupName = groupName;
            _useSubDomainWorkaround = useSubDomainWorkaround;
            AcceptCmd = new RelayCommand(DoAcceptCmd, DoCanAcceptCmd);

            _passwordBox = passwordBox;

            UserIsVerifiedAndInGroup = false;
            ApplyButtonText = Strings.Login;

            CurrentUser = new User();
            // The name field starts with the Credentials of a newly created User.
            UserCredientialsEntered = CurrentUser.Credentials;
            CustomText = customText;

            if( string.IsNullOrEmpty(groupName) )
            {
                Title = Strings.Login;
            }
            else
            {
                Title = Strings.LoginAs + groupName;
            }
            UserValidityChecks = new List<Func<IWindowsCredentials, Tuple<string, string> >>();
        }

        public string Title
        {
            get;
            set;
        }

        public RelayCommand CloseCmd
        {
            get;
            set;
        }

        public User CurrentUser
        {
            get;
            set;
        }

        public string UserCredientialsEntered
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        }

        public string ApplyButtonText
        {
            get;
            set;
        }

        public RelayCommand AcceptCmd
        {
            get;
            private set;
        }

        public bool UserExists
        {
            get;
            private set;
        }

        public bool UserIsVerifiedAndInGroup
        {
            get;
            private set;
        }

        /// <summary>
        /// Each check receives the credential object and returns an invariant and a translated
        /// error text. A null or empty invariant text means the check passed.
        /// </summary>
        public IList<Func<IWindowsCredentials, Tuple<string, string> >> UserValidityChecks
        {
            get;
            set;
        }

        private string _credentialsNotValidTranslated;

        public string CredentialsNotValidTranslated
        {
            get
            {
                return _credentialsNotValidTranslated;
            }

            protected set
            {
                _credentialsNotValidTranslated = value;
                RaisePropertyChanged("CredentialsNotValidTranslated");
            }
        }

        private string _credentialsNotValid;
        public string CredentialsNotValid
        {
            get
            {
                return _credentialsNotValid;
            }

            protected set
            {
                _credentialsNotValid = value;
                RaisePropertyChanged("CredentialsNotValid");
            }
        }

        private string _customText;

        public string CustomText
        {
            get
            {
                return _customText;
            }

            set
            {
                _customText = value;
                RaisePropertyChanged("CustomText");
            }
        }

        /// <summary>
        /// Each message comes in two forms: one localized with the invariant culture, kept for
        /// non-display use, and one translated for display. UserNotFound keeps a {0} slot for the
        /// entered name, and UserNotMemberOfGroup ends in a space so the group name can be
        /// appended.
        /// </summary>
        public static class Strings
        {
            public static string Login = XLocalization.Loc("Login", nameof(Login));
            public static string LoginAs = XLocalization.Loc("Login as", nameof(LoginAs)) + " ";
            public static string UserNotFound = XLocalization.Loc("User {0} not found", nameof(UserNotFound), CultureInfo.InvariantCulture);
            public static string UserNotFoundTranslated = XLocalization.Loc(UserNotFound, nameof(UserNotFound));
            public static string UserLockedOut = XLocalization.Loc("User is locked out", nameof(UserLockedOut), CultureInfo.InvariantCulture);
            public static string UserLockedOutTranslated = XLocalization.Loc(UserLockedOut, nameof(UserLockedOut));
            public static string UserAndOrPasswordInvalid = XLocalization.Loc("Username and/or password are not valid", nameof(UserAndOrPasswordInvalid), CultureInfo.InvariantCulture);
            public static string UserAndOrPasswordInvalidTranslated = XLocalization.Loc(UserAndOrPasswordInvalid, nameof(UserAndOrPasswordInvalid));
            public static string UserNotMemberOfGroup = XLocalization.Loc("User is not a member of group:", nameof(UserNotMemberOfGroup), CultureInfo.InvariantCulture) + " ";
            public static string UserNotMemberOfGroupTranslated = XLocalization.Loc(UserNotMemberOfGroup, nameof(UserNotMemberOfGroup)) + " ";
            public static string CredentialsNotValid = XLocalization.Loc("Credentials are not valid", nameof(CredentialsNotValid), CultureInfo.InvariantCulture);
            public static string CredentialsNotValidTranslated = XLocalization.Loc(CredentialsNotValid, nameof(CredentialsNotValid));
        }

        private readonly string _groupName;
        private readonly bool _useSubDomainWorkaround;
        private readonly PasswordBox _passwordBox;

        /// <summary>
        /// Builds the fully qualified account name from the entered text and this machine's name,
        /// and takes the name parts from the credential object.
        /// </summary>
        private void UpdateUserInformation(WindowsCredentials cred)
        {
            string completeCredentials = CompleteUserCredentials(UserCredientialsEntered, WindowsCredentials.GetCurrentMachineName());

            CurrentUser = new User(completeCredentials, cred.GetName(), cred.GetMiddleName(), cred.GetSurname(), cred.GetDisplayName());
        }

        public string CompleteUserCredentials(string credentials, string machine)
        {
            string[] splitCreds = credentials.Split('\\');
            string domain = string.Empty;
            string userName;
            switch (splitCreds.Length)
            {
                case 1:
                    userName = splitCreds[0];
                    break;

                case 2:
                    domain = splitCreds[0];
                    userName = splitCreds[1];
                    break;

                default:
                    throw new ArgumentException($"{Strings.CredentialsNotValidTranslated}:\n{credentials}");
            }

            return WindowsCredentials.GetCompleteAccountName(domain, machine, userName);
        }

        /// <summary>
        /// Any exception in the stages becomes the generic invalid-credentials message, with
        /// UserIsVerifiedAndInGroup false, so the dialog stays open. The close command is awaited
        /// outside the try, only after every stage has passed.
        /// </summary>
        public async void DoAcceptCmd()
        {
            try
            {
                var cred = new WindowsCredentials(UserCredientialsEntered);
                UserIsVerifiedAndInGroup = cred.CheckUserFound();

                // An unknown account sets UserExists false and puts the entered name into both
                // not-found messages.
                if (UserIsVerifiedAndInGroup == false)
                {
                    UserExists = false;
                    var creds = UserCredientialsEntered;
                    CredentialsNotValid = string.Format(Strings.UserNotFound, creds);
                    CredentialsNotValidTranslated = string.Format(Strings.UserNotFoundTranslated, creds);
                    return;
                }
                UserExists = true;

                // CurrentUser is replaced before the password check, so it describes the found
                // account even when the password then fails.
                UpdateUserInformation(cred);

                UserIsVerifiedAndInGroup = cred.CheckUserAndPassword(_passwordBox.SecurePassword);

                if (UserIsVerifiedAndInGroup == false)
                {
                    // After a failed password, the lockout state decides which pair of messages is
                    // shown.
                    bool userLockedOut = cred.CheckUserLockedOut();
                    CredentialsNotValid = userLockedOut ? Strings.UserLockedOut : Strings.UserAndOrPasswordInvalid;
                    CredentialsNotValidTranslated = userLockedOut ? Strings.UserLockedOutTranslated : Strings.UserAndOrPasswordInvalidTranslated;
                    return;
                }

                // Checks run in list order and the first failure ends the method. A passing check
                // still overwrites both messages with whatever it returned.
                foreach (Func<IWindowsCredentials, Tuple<string, string>> validityCheck in UserValidityChecks)
                {
                    var returnsForErrorString = validityCheck(cred);
                    CredentialsNotValid = returnsForErrorString.Item1;
                    CredentialsNotValidTranslated = returnsForErrorString.Item2;
                    UserIsVerifiedAndInGroup = string.IsNullOrEmpty(CredentialsNotValid);
                    if (UserIsVerifiedAndInGroup == false)
                    {
                        return;
                    }
                }

                // GetGroupName receives the completed account name. A null result skips the
                // membership test, so any authenticated user passes, while an empty string is
                // still passed to IsInGroup.
                UserIsVerifiedAndInGroup = GetGroupName(CurrentUser.Credentials) == null || cred.IsInGroup(GetGroupName(CurrentUser.Credentials), _useSubDomainWorkaround);
                if (UserIsVerifiedAndInGroup == false)
                {
                    CredentialsNotValid = Strings.UserNotMemberOfGroup + GetGroupName(CurrentUser.Credentials);
                    CredentialsNotValidTranslated = Strings.UserNotMemberOfGroupTranslated + GetGroupName(CurrentUser.Credentials);
                    return;
                }
            }
            catch (Exception)
            {
                UserIsVerifiedAndInGroup = false;
                CredentialsNotValid = Strings.CredentialsNotValid;
                CredentialsNotValidTranslated = Strings.CredentialsNotValidTranslated;
                return;
            }

            await this.CloseCmd.Execute();
        }

        public bool DoCanAcceptCmd()
        {
            return !string.IsNullOrWhiteSpace(UserCredientialsEntered) &&
                   !string.IsNullOrWhiteSpace(_passwordBox.Password) &&
                   !string.IsNullOrWhiteSpace(Comment);
        }

        /// <summary>
        /// Subclasses can override this to choose the group per account; the base returns the
        /// constructor's group for every name.
        /// </summary>
        public virtual string GetGroupName(string userName)
        {
            return _groupName;
        }
    }
}
