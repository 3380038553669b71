/*
 * Window hosting the login view model, which gets the group name, workaround flag, password box
 * and a command closing this window.
 */
using TordaNex.Utilities.Contracts;
using System.Windows;
using System.Windows.Controls;

namespace TordaNex.Controls.Common
{
    public partial class LoginAndGroupCheckControl : Window
    {
        public LoginAndGroupCheckControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so InitializeComponent creates pwBox before it is handed to the view
        /// model.
        /// </summary>
        public LoginAndGroupCheckControl(string groupName, bool useSubDomainWorkaround) : this()
        {
            DataContext = new ViewModels.LoginAndGroupCheckViewModel(groupName, useSubDomainWorkaround, new Commands.RelayCommand(Close), pwBox, "");
        }

        public ViewModels.LoginAndGroupCheckViewModel CurrentViewModel
        {
            get { return DataContext as ViewModels.LoginAndGroupCheckViewModel; }
            set { this.DataContext = value; }
        }
    }
}
