/*
 * Builds, once per thread, a resource dictionary that merges the icon, brush, button-style and
 * theme XAML files, and exposes typed getters that look entries up in it by key. Every getter goes
 * through Resources, which creates the dictionary lazily on the calling thread; later calls only
 * read it. Getters cast the stored object to Brush, ImageSource or Style, so a key that holds
 * another type throws InvalidCastException. LocalizableValueDataTemplate is the only member that
 * takes its value from elsewhere.
 */
using TordaNex.Controls.Common;
using TordaNex.Utilities.Common;
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Provides easy access to our branding.
    /// </summary>
    public static class CommonResources
    {
        /// <summary>
        /// Each thread needs to get its own instance of resource dictionary,
        /// because WPFGFXs does not share dictionaries across thread boundaries.
        /// </summary>
        [ThreadStatic]
        private static ResourceDictionary s_resources = null;

        //Always get the resource through this, so the resource dictionary is created properly
        public static ResourceDictionary Resources
        {
            // A ThreadStatic field starts out null on every thread, so each thread that reads
            // Resources runs this block once and keeps its own dictionary; a field initializer
            // would run on only one thread, which is why the null check does the work.
            get
            {
                if (s_resources == null)
                {
                    //Create a shared resource loader
                    s_resources = new SharedResourceDictionary();
                    // Setting Source loads and parses the file immediately, so the first access on
                    // each thread pays for all four files.
                    s_resources.MergedDictionaries.Add( new SharedResourceDictionary() { Source = XUri.MakePackUri( "Icons.xaml", typeof( CommonResources ) ) } );
                    s_resources.MergedDictionaries.Add( new SharedResourceDictionary() { Source = XUri.MakePackUri( "Brushes.xaml", typeof( CommonResources ) ) } );
                    // Merged dictionaries added later are searched first, so for a key defined in
                    // several files generic.xaml wins, then ButtonStyles, Brushes and Icons.
                    s_resources.MergedDictionaries.Add( new SharedResourceDictionary() { Source = XUri.MakePackUri( "ButtonStyles.xaml", typeof( CommonResources ) ) } );
                    //Add themes/generic.xaml
                    s_resources.MergedDictionaries.Add( new SharedResourceDictionary() { Source = XUri.MakePackUri( @"themes\generic.xaml" , typeof( CommonResources ) ) } );
                }

                return s_resources;
            }
        }

        public static object Get( string key )
        {
            // Untyped access for keys without a dedicated getter; a missing key yields null rather
            // than an exception.
            return Resources[key];
        }

        //Backgrounds
        public static Brush CheckerBoardBrush
        {
            // Like every getter below, a missing key returns null and the cast passes the null
            // through.
            get { return (Brush)Resources["CheckerBoardBrush"]; }
        }

        public static Brush SmallCheckerBoardBrush
        {
            get { return (Brush)Resources["SmallCheckerBoardBrush"]; }
        }

        public static Brush DarkCheckerBoardBrush
        {
            get { return (Brush)Resources["DarkCheckerBoardBrush"]; }
        }

        //Logos
        static public ImageSource TordaNexLogoWithPadding
        {
            // Each logo variant is a separate entry; changing one key does not affect the others.
            get { return (ImageSource)Resources["TordaNex_Logo_WithPadding"]; }
        }

        static public ImageSource TordaNexLogo
        {
            get { return (ImageSource)Resources["TordaNex_Logo"]; }
        }

        static public ImageSource TordaNexLogoPart1
        {
            get { return (ImageSource)Resources["TordaNex_Logo_Part1"]; }
        }

        static public ImageSource TordaNexLogoPart2
        {
            get { return (ImageSource)Resources["TordaNex_Logo_Part2"]; }
        }

        static public ImageSource ProofRunnerLogoNarrow
        {
            get { return (ImageSource)Resources["Icon_Proofrunner_Narrow_Large"]; }
        }

        //Menu icons
        public static ImageSource SaveAsIcon
        {
            get { return (ImageSource)Resources["Icon_SaveAs2"]; }
        }

        public static ImageSource SaveIcon
        {
            get { return (ImageSource)Resources["Icon_Save2"]; }
        }

        public static ImageSource OpenIcon
        {
            get { return (ImageSource)Resources["Icon_Open2"]; }
        }

        public static ImageSource ErrorIcon
        {
            get { return (ImageSource)Resources["Icon_Error"]; }
        }

        public static ImageSource WarningIcon
        {
            get { return (ImageSource)Resources["Icon_Warning"]; }
        }

        public static ImageSource ExitIcon
        {
            get { return (ImageSource)Resources["Icon_Exit"]; }
        }


        #region Styles

        /// <summary>
        /// Style entries are shared by every caller on the thread, and WPF seals a Style once it is
        /// applied, so derive a new Style from it with BasedOn rather than editing this instance.
        /// </summary>
        public static Style ToggleButtonSurfaceStyle
        {
            get { return (Style)Resources["ToggleButtonSurfaceStyle"]; }
        }

        internal static Style NumberValueTextBoxDefaultStyle
        {
            // Internal, so only code in this assembly can read it.
            get { return (Style)Resources["NumberValueTextBoxDefaultStyle"]; }
        }

        public static Style ShrinkListBoxStyle
        {
            get { return (Style)Resources["ShrinkListBoxStyle"]; }
        }

        #endregion

        #region Common Icons

        public static ImageSource CheckIcon
        {
            get { return (ImageSource)Resources["Icon_Check"]; }
        }

        public static ImageSource CheckBlueIcon
        {
            get { return (ImageSource)Resources["Icon_Check_Blue"]; }
        }

        public static ImageSource UncheckIcon
        {
            get { return (ImageSource)Resources["Icon_Uncheck"]; }
        }


        public static ImageSource RefreshIcon
        {
            get { return (ImageSource)Resources["Icon_Refresh"]; }
        }

        public static ImageSource UndoIcon
        {
            get { return (ImageSource)Resources["Icon_Undo"]; }
        }

        public static ImageSource RedoIcon
        {
            get { return (ImageSource)Resources["Icon_Redo"]; }
        }

        public static ImageSource DeleteIcon
        {
            get { return (ImageSource)Resources["Icon_Delete"]; }
        }

        public static ImageSource ResetIcon
        {
            // Uses the same key as UndoIcon, so both getters return the same entry.
            get { return (ImageSource)Resources["Icon_Undo"]; }
        }

        public static ImageSource HelpIcon
        {
            get { return (ImageSource)Resources["Icon_Help"]; }
        }

        #endregion Common Icons

        #region Data templates

        public static DataTemplate LocalizableValueDataTemplate
        {
            // Not taken from Resources; it comes from LocalizableValue.DefaultTemplate, so reading
            // it does not build this thread's dictionary.
            get { return Utilities.Localization.LocalizableValue.DefaultTemplate; }
        }


        #endregion Data templates

        #region Custom controls

        public static ImageSource IconBarcode
        {
            get { return (ImageSource)Resources["Icon_Barcode"]; }
        }


        public static ImageSource IconSmoking
        {
            get { return (ImageSource)Resources["Icon_Smoking"]; }
        }


        public static ImageSource RollIcon
        {
            get { return (ImageSource)Resources["Icon_PaperRoll"]; }
        }

        public static ImageSource NewRollIcon
        {
            get { return (ImageSource)Resources["Icon_PaperRoll_New"]; }
        }

        public static ImageSource PaperStapleIcon
        {
            // Key names differ from property names in this region (paper staple reads
            // Icon_Manuscript); search by the key string when editing the XAML.
            get { return (ImageSource)Resources["Icon_Manuscript"]; }
        }

        public static ImageSource NewPaperStapleIcon
        {
            get { return (ImageSource)Resources["Icon_Manuscript_New"]; }
        }

        public static ImageSource BugIcon
        {
            // BugIcon reads the Icon_LadyBug key.
            get { return (ImageSource)Resources["Icon_LadyBug"]; }
        }

        public static ImageSource NewOrderIcon
        {
            get { return (ImageSource)Resources["Icon_NewOrder"]; }
        }

        #endregion Custom controls

        #region Icons

        public static ImageSource CopyIcon
        {
            get { return (ImageSource)Resources["Icon_Copy"]; }
        }

        public static ImageSource IconZoomIn
        {
            get { return (ImageSource)Resources["Icon_Zoom_In"]; }
        }

        public static ImageSource IconZoomOut
        {
            get { return (ImageSource)Resources["Icon_Zoom_Out"]; }
        }

        public static ImageSource IconZoomRegion
        {
            // IconZoomRegion reads Icon_Zoom_Region_In, and IconFitIntoView below reads
            // Icon_Fullscreen.
            get { return (ImageSource)Resources["Icon_Zoom_Region_In"]; }
        }

        public static ImageSource IconFitIntoView
        {
            get { return (ImageSource)Resources["Icon_Fullscreen"]; }
        }

        #endregion Icons

        #region Buttons

        public static Style TordaNexIconRadioButton
        {
            get { return (Style)Resources["TordaNexIconRadioButton"]; }
        }

        public static Style TordaNexIconToggleButton
        {
            get { return (Style)Resources["TordaNexIconToggleButton"]; }
        }

        public static Style TordaNexIconButton
        {
            get { return (Style)Resources["TordaNexIconButton"]; }
        }

        public static Style SimpleRaisedIconButton
        {
            get { return (Style)Resources["SimpleRaisedIconButton"]; }
        }

        public static Style SimpleIconUniformButton
        {
            get { return (Style)Resources["SimpleIconUniformButton"]; }
        }


        #endregion Buttons

        #region Initial filling brushes

        public static ImageSource IconBrushBlack
        {
            // Despite the Brush in their names, these keys are cast to ImageSource, so the XAML
            // entries must be images, not brushes.
            get { return (ImageSource)Resources["IconBrushBlack"]; }
        }

        public static ImageSource IconBrushBlue
        {
            get { return (ImageSource)Resources["IconBrushBlue"]; }
        }

        public static ImageSource IconBrushCyan
        {
            get { return (ImageSource)Resources["IconBrushCyan"]; }
        }

        public static ImageSource IconBrushGreen
        {
            get { return (ImageSource)Resources["IconBrushGreen"]; }
        }

        public static ImageSource IconBrushMagenta
        {
            get { return (ImageSource)Resources["IconBrushMagenta"]; }
        }

        public static ImageSource IconBrushRed
        {
            get { return (ImageSource)Resources["IconBrushRed"]; }
        }

        public static ImageSource IconBrushWhite
        {
            get { return (ImageSource)Resources["IconBrushWhite"]; }
        }

        public static ImageSource IconBrushYellow
        {
            get { return (ImageSource)Resources["IconBrushYellow"]; }
        }

        #endregion Initial filling brushes
    }
}
