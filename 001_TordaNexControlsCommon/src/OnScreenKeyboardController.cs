/*
 * Shows and hides the system on-screen keyboard for a WPF field, and moves its window next to that
 * field. ShowKeyboard reads the field's screen rectangle on the calling thread. A worker thread
 * then reuses a running keyboard that has a window, or starts one through the command shell, and
 * restores and places it. StopScreenKeyboard sets a flag and queues a worker that closes the
 * process, or kills it if it will not close. Both paths share m_proc and the volatile
 * m_isKillingProc; the show path clears that flag, which makes a pending stop give up.
 */
namespace TordaNex.Controls.Common {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;
    using TordaNex.Utilities.Common.Threading;

    /// <summary>
    /// Tracks at most one keyboard process at a time; TouchPanelExt keeps one static instance, so
    /// every controlled text box works on the same keyboard.
    /// </summary>
    public class OnScreenKeyboardController {
        /// <summary>
        /// Stop the current on-screen keyboard.
        /// </summary>
        /// <returns><code>true</code> if the keyboard exists and is stopped, <code>false</code> otherwise.</returns>
        public bool StopScreenKeyboard()
        {
            // Returns false without work when nothing is tracked or a stop is already queued, so
            // back-to-back calls queue only one stop.
            if ((m_proc == null) || m_isKillingProc) {
                return false;
            }
            // Set before queuing, so a second call made before the queued action runs sees it and
            // returns false.
            m_isKillingProc = true;
            // BeginInvoke only queues the work on the calling thread's dispatcher at Background
            // priority, so true means a stop was started, not that the keyboard is already closed.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new Action(
                    () => {
                        XThread.DoInThread(
                            StopScreenKeyboardInThread,
                            "StopScreenKeyboardThread");
                        // DoInThread waits for the worker, so this clears the flag once it is done;
                        // meanwhile a new ShowKeyboard can clear it to stop the worker partway.
                        m_isKillingProc = false;
                    }));
            return true;
        }

        /// <summary>
        /// Makes up to three attempts: ask the main window to close, wait up to a second, then kill
        /// the process if it still runs; an exception moves on to the next attempt after a 1 ms
        /// pause. The flag is rechecked before each attempt, so a ShowKeyboard that clears it stops
        /// the worker before it closes a keyboard being reused.
        /// </summary>
        private void StopScreenKeyboardInThread()
        {
            if (!m_isKillingProc) {
                return;
            }
            // Try to destroy the proc 3 times
            bool hasError = false;
            for (int i = 0; i < 3; ++i) {
                if (!m_isKillingProc) {
                    return;
                }
                if (m_proc == null) {
                    // No process to kill
                    break;
                }
                try {
                    m_proc.CloseMainWindow();
                    // m_proc is rechecked after each blocking call because the Exited handler set
                    // up in ShowKeyboardInThread can null it from another thread.
                    if (m_proc != null) {
                        m_proc.WaitForExit(1000);
                    }
                    if (m_proc != null) {
                        // Refresh drops cached process data so HasExited reflects the state after
                        // the wait.
                        m_proc.Refresh();
                        if (!m_proc.HasExited) {
                            m_proc.Kill();
                            m_proc.WaitForExit();
                            // Set only when the keyboard ignored the close request and had to be
                            // killed; that case runs the extra cleanup below.
                            hasError = true;
                        }
                    }
                }
                catch (Exception e) {
                    Console.WriteLine(e);
                    Thread.Sleep(1);
                    continue;
                }
                break;
            }
            // After a forced kill, every process named MSSWCHX is killed too, in up to three
            // passes; a pass with no exception ends the loop, otherwise it lists the processes
            // again after 1 ms.
            if (hasError) {
                for (int i = 0; i < 3; ++i) {
                    Process[] procs = Process.GetProcessesByName("MSSWCHX");
                    bool hasError2 = false;
                    foreach (Process proc in procs) {
                        try {
                            proc.Kill();
                            proc.WaitForExit();
                        }
                        catch (Exception e) {
                            Console.WriteLine(e);
                            hasError2 = true;
                        }
                    }
                    if (!hasError2) {
                        // Success
                        break;
                    }
                    Thread.Sleep(1);
                    continue;
                }
            }
            // Only the early returns on a cleared flag skip this, leaving m_proc to the show path.
            m_proc = null;
        }

        /// <summary>
        /// Filter for process lists: true only for a process still running with a main window.
        /// Refresh comes first because Process caches its data; MainWindowHandle throws
        /// InvalidOperationException if the process exits in between, which counts as no window.
        /// </summary>
        private static bool HasMainWindow(Process proc)
        {
            if (proc == null) {
                return false;
            }
            proc.Refresh();
            if (proc.HasExited) {
                return false;
            }
            try {
                return proc.MainWindowHandle != IntPtr.Zero;
            }
            catch (InvalidOperationException) {
                return false;
            }
        }

        /// <summary>
        /// The rectangle is read here, on the caller's thread, because WPF elements may only be
        /// touched on their dispatcher thread; only the resulting Rect goes to the worker.
        /// </summary>
        public void ShowKeyboard(FrameworkElement control)
        {
            if (control == null) {
                return;
            }
            Rect screenBounds = Win32Helper.GetScreenBounds(control);
            XThread.DoInThread(
                () => {
                    ShowKeyboardInThread(screenBounds);
                },
                "ShowKeyboardThread");
        }

        private void ShowKeyboardInThread(Rect screenBounds)
        {
            if (screenBounds.IsEmpty) {
                return;
            }
            var procs = Process.GetProcessesByName(OskProcessName).Where(HasMainWindow).ToArray();
            // Clearing the flag first makes a queued or running stop worker return early instead
            // of closing the keyboard about to be shown.
            m_isKillingProc = false;
            IntPtr windowHandle;
            bool hasProc;
            if (procs.Length > 0) {
                m_proc = procs[0];
                hasProc = m_proc != null && !m_proc.HasExited;
                if (hasProc) {
                    try {
                        // If the process exited after the filter ran, this is treated as no
                        // keyboard found, so a new one is started below.
                        windowHandle = m_proc.MainWindowHandle;
                    }
                    catch (InvalidOperationException) {
                        windowHandle = IntPtr.Zero;
                        hasProc = false;
                        m_proc = null;
                    }
                }
                else {
                    windowHandle = IntPtr.Zero;
                    m_proc = null;
                }
            }
            else {
                windowHandle = IntPtr.Zero;
                hasProc = false;
                m_proc = null;
            }
            if (!hasProc) {
                m_proc = null;
                try {
                    // The keyboard is launched through cmd /C, and its process is then found by
                    // name, not from the shell process.
                    ProcessStartInfo startInfo = new ProcessStartInfo(
                        "cmd", @"/C ""osk.exe""");
                    Process starterProc = new Process();
                    starterProc.StartInfo = startInfo;
                    starterProc.Start();

                    // Waits until a keyboard process with a window shows up, and gives up with an
                    // error after OskStartTimeout.
                    var waited = Stopwatch.StartNew();
                    while ((procs = Process.GetProcessesByName(OskProcessName).Where(HasMainWindow).ToArray()).Length == 0) {
                        if (waited.Elapsed > OskStartTimeout) {
                            throw new TimeoutException("The on-screen keyboard did not start.");
                        }
                        // A timeout throws into the catch below, which reports it and returns
                        // without placing a window.
                        Thread.Sleep(100);
                    }
                    Process osk = procs[0];
                    // The command shell usually has exited by now, once it started the keyboard.
                    if (!starterProc.HasExited) {
                        starterProc.Kill();
                    }
                    starterProc.Dispose();
                    // Exited only fires with EnableRaisingEvents set; the handler clears m_proc
                    // only if it still refers to this process, so a newer keyboard is not
                    // forgotten.
                    osk.EnableRaisingEvents = true;
                    osk.Exited += (s, e) => {
                        if (osk == m_proc) {
                            m_proc = null;
                        }
                    };
                    // Polls each 100 ms, refreshing cached data, until the handle is non-zero;
                    // m_proc is assigned only after that, so until then a stop request finds
                    // nothing to stop.
                    while ((windowHandle = osk.MainWindowHandle) == IntPtr.Zero) {
                        Thread.Sleep(100);
                        osk.Refresh();
                    }
                    m_proc = osk;
                }
                catch (Exception e) {
                    // Any failure, including the start timeout, passes the exception text to the
                    // message box and ends the call with no window moved.
                    ExtendedTordaNexMessageBox.ShowMessageBox(e.ToString(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }
            // Restore brings back a minimized keyboard before it is moved; a zero handle is
            // ignored by both calls.
            Win32Helper.ActivateWindow(windowHandle);
            SmartPlaceWindow(screenBounds, windowHandle);
        }

        /// <summary>
        /// Centres the keyboard under the field in pixels, clamped to the right edge and then to 0.
        /// It goes 30 px below the field, else 30 px above it, else at the field's bottom edge.
        /// Example: field X=100, width 200, bottom 500, keyboard 800x300, screen 1920x1080: left
        /// 100+100-400=-200 becomes 0; top 530 fits since 830 is within 1080.
        /// </summary>
        private static void SmartPlaceWindow(Rect screenBounds, IntPtr windowHandle)
        {
            if (windowHandle == IntPtr.Zero) {
                return;
            }
            NativeMethods.RECT r = new NativeMethods.RECT();
            NativeMethods.GetWindowRect(windowHandle, ref r);
            // A zero-sized rectangle, including one GetWindowRect left unfilled, skips placement.
            if ((r.Width <= 0) || (r.Height <= 0)) {
                return;
            }
            Size screenSize = Win32Helper.ScreenSize;
            double newLeft = screenBounds.X + screenBounds.Width / 2 - r.Width / 2d;
            if (newLeft + r.Width > screenSize.Width) {
                newLeft = screenSize.Width - r.Width;
            }
            if (newLeft < 0) {
                newLeft = 0;
            }
            double newTop = screenBounds.Bottom + 30;
            if (newTop + r.Height > screenSize.Height) {
                newTop = screenBounds.Top - r.Height - 30;
                if (newTop < 0) {
                    newTop = screenBounds.Bottom;
                }
            }
            // Rounds to whole pixels and keeps the current size, so the window is only moved.
            NativeMethods.MoveWindow(windowHandle, (int)Math.Round(newLeft), (int)Math.Round(newTop), r.Width, r.Height, true);
        }

        private static class Win32Helper {
            public static bool ActivateWindow(IntPtr windowHandle)
            {
                if (windowHandle == IntPtr.Zero) {
                    return false;
                }
                else {
                    return NativeMethods.ShowWindow(windowHandle, NativeMethods.ShowWindowCommand.Restore);
                }
            }
            /// <summary>
            /// Width spans monitors side by side: SM_CXMAXTRACK divided by the primary width,
            /// rounded and at least 1, times that width, e.g. 3860 / 1920 rounds to 2, giving 3840.
            /// Height is that of a maximized window.
            /// </summary>
            public static Size ScreenSize {
                get {
                    // In pixels, as the field's bounds and the window rectangle are.
                    double height = NativeMethods.GetSystemMetrics(NativeMethods.SM_CYMAXIMIZED);
                    double screenWidth = NativeMethods.GetSystemMetrics(NativeMethods.SM_CXSCREEN);
                    int screenCount = Math.Max(
                        1,
                        (int)(Math.Round(NativeMethods.GetSystemMetrics(NativeMethods.SM_CXMAXTRACK) / screenWidth))
                    );
                    return new Size(screenCount * screenWidth, height);
                }
            }
            /// <summary>Gets the location of a WPF element relative to the physical screen.</summary>
            public static Rect GetScreenBounds(FrameworkElement element)
            {
                if (element == null) {
                    throw new ArgumentNullException("element");
                }
                Point topLeftPixels = TransformToScreen(new Point(0, 0), element);
                Point bottomRightPixels = TransformToScreen(new Point(element.ActualWidth, element.ActualHeight), element);
                return new Rect(topLeftPixels, bottomRightPixels);
            }
            /// <summary>Transforms a point from WPF visual coordinates to screen coordinates.</summary>
            private static Point TransformToScreen(Point point, Visual relativeTo)
            {
                HwndSource hwndSource = PresentationSource.FromVisual(relativeTo) as HwndSource;
                if (hwndSource == null) {
                    return default(Point);
                }
                Visual root = hwndSource.RootVisual;
                // TransformToAncestor stops at the root, so the root's own transform and offset
                // are applied separately below.
                Point relativePoint = relativeTo.TransformToAncestor(root).Transform(point);
                Matrix rootMatrix = Matrix.Identity;
                // Apply root transform.
                Transform transform = VisualTreeHelper.GetTransform(root);
                if (transform != null) {
                    rootMatrix = Matrix.Multiply(rootMatrix, transform.Value);
                }

                // Apply translation of root.
                Vector offset = VisualTreeHelper.GetOffset(root);
                rootMatrix.Translate(offset.X, offset.Y);

                Point clientPointPixels = rootMatrix.Transform(relativePoint);
                // Transform result to pixels instead of client coordinates.
                clientPointPixels = hwndSource.CompositionTarget.TransformToDevice.Transform(clientPointPixels);
                // Rounds half away from zero: 2.5 becomes 3 and -2.5 becomes -3.
                NativeMethods.POINT clientPoint = new NativeMethods.POINT(
                    0 < clientPointPixels.X ? (int)(clientPointPixels.X + 0.5) : (int)(clientPointPixels.X - 0.5),
                    0 < clientPointPixels.Y ? (int)(clientPointPixels.Y + 0.5) : (int)(clientPointPixels.Y - 0.5));
                // POINT is a class marked [In, Out], so it is passed by reference and
                // ClientToScreen writes the screen coordinates back into clientPoint.
                NativeMethods.ClientToScreen(hwndSource.Handle, clientPoint);
                return new Point(clientPoint.x, clientPoint.y);
            }
        }

        private static class NativeMethods {
            [DllImport("User32", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
            [SuppressUnmanagedCodeSecurity]
            public static extern int ClientToScreen(IntPtr hWnd, [In, Out] POINT pt);
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            [SuppressUnmanagedCodeSecurity]
            public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommand nCmdShow);
            [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
            [SuppressUnmanagedCodeSecurity]
            public static extern bool GetWindowRect(IntPtr hWnd, [In, Out] ref RECT rect);
            [DllImport("user32.dll", EntryPoint = "MoveWindow")]
            [SuppressUnmanagedCodeSecurity]
            public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);
            [DllImport("user32.dll")]
            [SuppressUnmanagedCodeSecurity]
            public static extern int GetSystemMetrics(int nIndex);
            public const int SM_CXSCREEN = 0;
            public const int SM_CXMAXTRACK = 59;
            public const int SM_CYMAXIMIZED = 62;
            [StructLayout(LayoutKind.Sequential)]
            public class POINT {
                public int x;
                public int y;
                public POINT(int x, int y)
                {
                    this.x = x;
                    this.y = y;
                }
            }
            public struct RECT {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;

                /// <summary>
                /// Derived from the edges GetWindowRect fills in, e.g. Left 10 and Right 810 give
                /// width 800.
                /// </summary>
                public int Width { get { return Right - Left; } }
                public int Height { get { return Bottom - Top; } }
            }
            /// <summary>
            /// Maximize and ShowMaximized share the value 3; only Restore is used here.
            /// </summary>
            public enum ShowWindowCommand : int {
                Hide = 0,
                Normal = 1,
                ShowMinimized = 2,
                Maximize = 3,
                ShowMaximized = 3,
                ShowNoActivate = 4,
                Show = 5,
                Minimize = 6,
                ShowMinNoActive = 7,
                ShowNA = 8,
                Restore = 9,
                ShowDefault = 10,
                ForceMinimize = 11
            }
        }

        /// <summary>
        /// The tracked keyboard, or null; written by the show and stop workers and by the Exited
        /// handler, on different threads.
        /// </summary>
        private System.Diagnostics.Process m_proc;

        /// <summary>
        /// True from StopScreenKeyboard until its worker ends or ShowKeyboardInThread clears it;
        /// volatile so the threads see each other's writes.
        /// </summary>
        private volatile bool m_isKillingProc;

        private const string OskProcessName = "osk";
        private const string OskProcessFileName = "osk.exe";
        private static readonly TimeSpan OskStartTimeout = TimeSpan.FromSeconds(10);
    }
}
