using System.Windows;
using System.Windows.Input;

namespace TordaNex.Utilities.Common.Wpf
{
    /// <summary>
    /// Extension class for <see cref="KeyboardDevice"/> and <see cref="Keyboard"/>.
    /// </summary>
    public static class XKeyboard
    {
        /// <summary>
        /// Gets a value whether ShiftModifier modifier is down in the <see cref="Keyboard"/>.
        /// </summary>
        public static bool IsShiftDown => (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

        /// <summary>
        /// Gets a value whether CtrlModifier modifier is down in the <see cref="Keyboard"/>.
        /// </summary>
        public static bool IsCtrlDown => (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

        /// <summary>
        /// Gets a value whether AltModifier modifier is down in the <see cref="Keyboard"/>.
        /// </summary>
        public static bool IsAltDown => (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;

        /// <summary>
        /// Gets a value whether only the ShiftModifier modifier is pressed.
        /// </summary>
        public static bool IsModifierShift => IsShiftDown && !IsCtrlDown && !IsAltDown;

        /// <summary>
        /// Gets a value whether only the CtrlModifier modifier is pressed.
        /// </summary>
        public static bool IsModifierCtrl => !IsShiftDown && IsCtrlDown && !IsAltDown;

        /// <summary>
        /// Gets a value whether only the AltModifier modifier is pressed.
        /// </summary>
        public static bool IsModifierAlt => !IsShiftDown && !IsCtrlDown && IsAltDown;

        /// <summary>
        /// Gets a value whether only the ShiftModifier and CtrlModifier modifiers are pressed.
        /// </summary>
        public static bool IsModifierCtrlShift => IsShiftDown && IsCtrlDown && !IsAltDown;

        /// <summary>
        /// Gets a value whether only the CtrlModifier and AltModifier modifiers are pressed.
        /// </summary>
        public static bool IsModifierCtrlAlt => !IsShiftDown && IsCtrlDown && IsAltDown;

        /// <summary>
        /// Gets a value whether only the ShiftModifier and AltModifier modifiers are pressed.
        /// </summary>
        public static bool IsModifierShiftAlt => IsShiftDown && !IsCtrlDown && IsAltDown;

        /// <summary>
        /// Gets a value whether  the ShiftModifier, CtrlModifier and AltModifier modifiers are pressed.
        /// </summary>
        public static bool IsModifierCtrlShiftAlt => IsShiftDown && IsCtrlDown && IsAltDown;

        /// <summary>
        /// Gets a value whether ShiftModifier modifier is down in the <paramref name="device"/>.
        /// </summary>
        public static bool ShiftDown(this KeyboardDevice device) => (device.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

        /// <summary>
        /// Gets a value whether CtrlModifier modifier is down in the <paramref name="device"/>.
        /// </summary>
        public static bool CtrlDown(this KeyboardDevice device) => (device.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

        /// <summary>
        /// Gets a value whether AltModifier modifier is down in the <paramref name="device"/>.
        /// </summary>
        public static bool AltDown(this KeyboardDevice device) => (device.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;

        /// <summary>
        /// Gets a value whether no modifier is pressed.
        /// </summary>
        public static bool ModifierNone(this KeyboardDevice device) => !ShiftDown(device) && !CtrlDown(device) && !AltDown(device);

        /// <summary>
        /// Gets a value whether only the ShiftModifier modifier is pressed.
        /// </summary>
        public static bool ModifierShift(this KeyboardDevice device) => ShiftDown(device) && !CtrlDown(device) && !AltDown(device);

        /// <summary>
        /// Gets a value whether only the CtrlModifier modifier is pressed.
        /// </summary>
        public static bool ModifierCtrl(this KeyboardDevice device) => !ShiftDown(device) && CtrlDown(device) && !AltDown(device);

        /// <summary>
        /// Gets a value whether only the AltModifier modifier is pressed.
        /// </summary>
        public static bool ModifierAlt(this KeyboardDevice device) => !ShiftDown(device) && !CtrlDown(device) && AltDown(device);

        /// <summary>
        /// Gets a value whether only the ShiftModifier and CtrlModifier modifiers are pressed.
        /// </summary>
        public static bool ModifierCtrlShift(this KeyboardDevice device) => ShiftDown(device) && CtrlDown(device) && !AltDown(device);

        /// <summary>
        /// Gets a value whether only the CtrlModifier and AltModifier modifiers are pressed.
        /// </summary>
        public static bool ModifierCtrlAlt(this KeyboardDevice device) => !ShiftDown(device) && CtrlDown(device) && AltDown(device);

        /// <summary>
        /// Gets a value whether only the ShiftModifier and AltModifier modifiers are pressed.
        /// </summary>
        public static bool ModifierShiftAlt(this KeyboardDevice device) => ShiftDown(device) && !CtrlDown(device) && AltDown(device);

        /// <summary>
        /// Gets a value whether  the ShiftModifier, CtrlModifier and AltModifier modifiers are pressed.
        /// </summary>
        public static bool ModifierCtrlShiftAlt(this KeyboardDevice device) => ShiftDown(device) && CtrlDown(device) && AltDown(device);

        /// <summary>
        /// Gets a value whether <paramref name="m"/> modifier(s) are down in the <see cref="Keyboard"/>.
        /// </summary>
        /// <example>
        /// <code>
        /// var isShiftDown = XKeyboard.IsModifierSet(ModifierKeys.Shift);
        /// if(XKeyboard.IsModifierSet(ModifierKeys.Shift | ModifierKeys.Control, true))
        /// {
        ///      // Only the ShiftModifier and CtrlModifier modifiers are pressed
        /// }
        /// else if(XKeyboard.IsModifierSet(ModifierKeys.Shift | ModifierKeys.Control))
        /// {
        ///     // The ShiftModifier and CtrlModifier modifiers are pressed
        /// }
        /// </code>
        /// </example>
        public static bool IsModifierSet(ModifierKeys m, bool exclusive = false)
        {
            // None is handled on its own because (x & None) == None is always true; this way None
            // means that no modifier is pressed.
            if (m == ModifierKeys.None)
                return Keyboard.Modifiers == ModifierKeys.None;
            // Non-exclusive mode only requires every bit of m to be set, so extra modifiers are
            // allowed; exclusive mode compares the whole Modifiers value to m.
            return ((exclusive ? Keyboard.Modifiers : Keyboard.Modifiers & m) == m);
        }

        /// <summary>
        /// Gets a value whether <paramref name="m"/> modifier(s) are down in the <paramref name="device"/>.
        /// </summary>
        public static bool IsModifierSet(this KeyboardDevice device, ModifierKeys m, bool exclusive = false)
        {
            if (m == ModifierKeys.None)
                return device.Modifiers == ModifierKeys.None;
            // Same rules as the static overload, but using the given device's modifiers.
            return ((exclusive ? device.Modifiers : device.Modifiers & m) == m);
        }
    }
}
