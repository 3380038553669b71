/*
 * Toggle button that opens a ContextMenu below itself when clicked and shows as checked while that
 * menu is open. It sets no style key of its own, so it inherits RoundedToggleButton's default
 * style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace TordaNex.Controls.Common
{
    public class RoundedDropdownButton : RoundedToggleButton
    {
        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register("DropDown",typeof(ContextMenu),typeof(RoundedDropdownButton), new UIPropertyMetadata(null));

        public ContextMenu DropDown
        {
            get => (ContextMenu)GetValue(DropDownProperty);
            set => SetValue(DropDownProperty, value);
        }

        public RoundedDropdownButton()
        {
            // The path starts at this button, so IsChecked follows the assigned menu's IsOpen.
            SetBinding(IsCheckedProperty, new Binding("DropDown.IsOpen")
            {
                Source = this
            });
        }


        /// <summary>
        /// Does not call the base, so a click neither flips IsChecked directly nor raises Click;
        /// with no DropDown set, nothing happens.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown != null)
            {
                DropDown.PlacementTarget = this;
                DropDown.Placement = PlacementMode.Bottom;
                DropDown.IsOpen = true;
            }
        }
    }
}
