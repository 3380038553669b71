using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace TordaNex.Utilities.Common.Wpf
{
    using ReflectionCacheEntry = KeyValuePair<WeakReference<InteropBitmap>, Int32Rect?>;

    /// <summary>
    /// Contains utilities for working with <see cref="InteropBitmap"/> instances and Windows UI.
    /// </summary>
    public static class XInteropBitmap
    {
        /// <summary>
        /// Row stride and buffer size are rounded to this many bytes by MakeCompatibleStep and
        /// MakeSizeCompatible.
        /// </summary>
        private const int ByteAlignement = 64;

        /// <summary>
        /// The bitmaps waiting for invalidation with their dirty areas (per thread).
        /// </summary>
        [ThreadStatic]
        private static List<ReflectionCacheEntry>? s_updateList;
        /// <summary>
        /// Null means the reflection lookup has not run yet; after it runs the result is kept, and
        /// the lookup is never retried.
        /// </summary>
        private static bool? s_interopReflectionMembersInitialized;
        private static FieldInfo? s_duceResourceField;
        private static MethodInfo? s_getChannelCountMethod;
        private static MethodInfo? s_getGetChannelMethod;
        private static MethodInfo? s_isOnChannelMethod;
        private static Type? s_mediaContextType;
        private static MethodInfo? s_mediaContextFromMethod;
        private static EventInfo? s_resourcesUpdatedEvent;
        private static Type? s_resourcesUpdatedHandler;
        private static Type? s_channelType;

        /// <summary>
        /// Invalidates the given <see cref="InteropBitmap"/> and returns whether the image is shown at the moment.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="dirtyRect"></param>
        /// <returns>
        /// Whether the invalidated interop bitmap is displayed by the Windows Composition engine;
        /// otherwise, false.
        /// </returns>
        public static bool Invalidate(InteropBitmap? bitmap, Int32Rect? dirtyRect = null)
        {
            // A null bitmap counts as displayed, so callers that poll the return value do not
            // start deferring for it.
            if (bitmap == null)
                return true;

            bitmap.Invalidate(dirtyRect);
            return bitmap.IsDisplayed();
        }

        /// <summary>
        /// s_updateList is ThreadStatic, so each thread creates and sees only its own list; bitmaps
        /// must be queued and flushed on the same thread, normally the dispatcher thread.
        /// </summary>
        private static List<ReflectionCacheEntry> InvalidateList => s_updateList ?? (s_updateList = new List<ReflectionCacheEntry>());

        /// <summary>
        /// Records a pending invalidation. A bitmap already in the list has its rectangle widened
        /// to null, meaning the whole bitmap, and is moved to the end; dead weak references met
        /// during the scan are removed.
        /// </summary>
        private static ReflectionCacheEntry AddInteropBitmapToInvalidate(InteropBitmap bitmap, Int32Rect? dirtyRect)
        {
            var interopBitmapList = InvalidateList;
            for (int i = interopBitmapList.Count - 1; i >= 0; i--)
            {
                var entry = interopBitmapList[i];
                if (entry.Key.TryGetTarget(out var interopBitmap))
                {
                    if (interopBitmap == bitmap)
                    {
                        // The found entry is swapped to the last slot so the reverse scan and
                        // later lookups find it first; the old last entry takes its place.
                        if (i < interopBitmapList.Count - 1)
                            interopBitmapList[i] = interopBitmapList[interopBitmapList.Count - 1];
                        // Already waiting: the whole bitmap will be invalidated
                        entry = new ReflectionCacheEntry(entry.Key, null);
                        interopBitmapList[interopBitmapList.Count - 1] = entry;
                        return entry;
                    }
                }
                else
                    interopBitmapList.RemoveAt(i);
            }
            // Only a weak reference is held, so a queued bitmap can still be collected before it
            // is ever shown.
            ReflectionCacheEntry newInvalidateEntry = new ReflectionCacheEntry(new WeakReference<InteropBitmap>(bitmap), dirtyRect);
            interopBitmapList.Add(newInvalidateEntry);
            return newInvalidateEntry;
        }

        /// <summary>
        /// Looks up the pending rectangle for the bitmap and can remove the entry in the same pass.
        /// Dead entries are pruned as the scan goes, and the reverse loop keeps indices valid while
        /// removing.
        /// </summary>
        private static bool TryGetRectToInvalidate(InteropBitmap bitmap, out Int32Rect? dirtyRect, bool removeIfFound)
        {
            var interopBitmapList = InvalidateList;
            for (int i = interopBitmapList.Count - 1; i >= 0; i--)
            {
                var entry = interopBitmapList[i];
                if (entry.Key.TryGetTarget(out var interopBitmap))
                {
                    if (interopBitmap == bitmap)
                    {
                        dirtyRect = entry.Value;
                        if (removeIfFound)
                            interopBitmapList.RemoveAt(i);
                        return true;
                    }
                }
                else
                    interopBitmapList.RemoveAt(i);
            }
            dirtyRect = null;
            return false;
        }

        /// <summary>
        /// Calling this with null never matches a live target, so in that case it only prunes
        /// entries whose bitmaps have been collected.
        /// </summary>
        private static void RemoveInvalidatedInteropBitmap(InteropBitmap? bitmap)
        {
            var interopBitmapList = InvalidateList;
            for (int i = interopBitmapList.Count - 1; i >= 0; i--)
            {
                var entry = interopBitmapList[i];
                if (entry.Key.TryGetTarget(out var interopBitmap))
                {
                    if (interopBitmap == bitmap)
                    {
                        interopBitmapList.RemoveAt(i);
                        break;
                    }
                }
                else
                    interopBitmapList.RemoveAt(i);
            }
        }

        /// <summary>
        /// A pending entry always wins: its stored rectangle is used unless force asks for the
        /// whole bitmap. With no entry, only a forced call invalidates, using the caller's
        /// rectangle.
        /// </summary>
        private static void InnerInvalidate(InteropBitmap bitmap, Int32Rect? dirtyRect, bool force)
        {
            // Only invalidate if not found in caches, or invalidate all if requested
            if (TryGetRectToInvalidate(bitmap, out var invalidateRect, true))
            {
                // The cached entry replaces the new one
                bitmap.Invalidate(!force ? invalidateRect : null);
            }
            else if (force)
                bitmap.Invalidate(dirtyRect);
        }

        /// <summary>
        /// If reflection failed, IsDisplayed reports true and deferral is switched off, so
        /// invalidation falls back to immediate calls.
        /// </summary>
        private static bool InteropBitmapReflectionMembersInitialzedCorrectly
        {
            get
            {
                // Check if already initialized
                if (s_interopReflectionMembersInitialized.HasValue)
                    return s_interopReflectionMembersInitialized.Value;

                // Try initialize reflection members
                s_interopReflectionMembersInitialized = InitializeInteropBitmapReflectionMembers();
                return s_interopReflectionMembersInitialized == true;
            }
        }

        /// <summary>
        /// Resolves the internal WPF composition members by name and checks their types. Any
        /// mismatch returns false so the callers fall back to plain invalidation.
        /// </summary>
        private static bool InitializeInteropBitmapReflectionMembers()
        {
            // Try to get _duceResource member
            s_duceResourceField = typeof(InteropBitmap).GetField("_duceResource", BindingFlags.Instance | BindingFlags.NonPublic);

            // Try to get DUCE.MultiChannelResource type
            Type? r = typeof(InteropBitmap).Assembly.GetType("System.Windows.Media.Composition.DUCE+MultiChannelResource", false, true);
            // The field type must be exactly MultiChannelResource, or the method calls on it below
            // would not bind.
            if (r == null || s_duceResourceField == null || s_duceResourceField.FieldType != r)
                return false;

            // Try to get GetChannelCount method of MultiChannelResource type
            s_getChannelCountMethod = r.GetMethod("GetChannelCount", BindingFlags.Instance | BindingFlags.Public);
            if (s_getChannelCountMethod == null || s_getChannelCountMethod.ReturnType != typeof(int))
                return false;

            // Try to get DUCE.Channel type
            s_channelType = typeof(InteropBitmap).Assembly.GetType("System.Windows.Media.Composition.DUCE+Channel", false, true);
            if (s_channelType == null)
                return false;

            // Try to get GetChannel method of MultiChannelResource type
            s_getGetChannelMethod = r.GetMethod("GetChannel", BindingFlags.Instance | BindingFlags.Public);
            if (s_getGetChannelMethod == null || s_getGetChannelMethod.ReturnType != s_channelType)
                return false;

            // Try to get IsOnChannel method
            s_isOnChannelMethod = r.GetMethod("IsOnChannel", BindingFlags.Instance | BindingFlags.Public);
            if (s_isOnChannelMethod == null || s_isOnChannelMethod.ReturnType != typeof(bool))
                return false;

            var parameters = s_isOnChannelMethod.GetParameters();
            // The later IsOnChannel call needs exactly one input parameter of the Channel type.
            if (parameters.Length != 1 || parameters[0].IsOut || parameters[0].IsRetval || parameters[0].ParameterType != s_channelType)
                return false;

            // Try to get MediaContext type
            s_mediaContextType = typeof(InteropBitmap).Assembly.GetType("System.Windows.Media.MediaContext", false);
            if (s_mediaContextType == null)
                return false;

            // Try to get MediaContext.From method
            s_mediaContextFromMethod = s_mediaContextType.GetMethod("From", BindingFlags.Static | BindingFlags.NonPublic);

            // Try to get ResourcesUpdated event
            s_resourcesUpdatedEvent = s_mediaContextType.GetEvent("ResourcesUpdated", BindingFlags.Instance | BindingFlags.NonPublic);
            s_resourcesUpdatedHandler = s_mediaContextType.GetNestedType("ResourcesUpdatedHandler", BindingFlags.Instance | BindingFlags.NonPublic);
            if (s_mediaContextFromMethod == null || s_resourcesUpdatedEvent == null || s_resourcesUpdatedHandler == null)
                return false;

            return true;
        }

        /// <summary>
        /// Determines whether the <see cref="InteropBitmap"/> instance is displayed by the Windows Composition engine.
        /// </summary>
        /// <remarks>
        /// This method uses the internal implementation of InteropBitmap. It could fail in newer versions. In this case the return value will always be true.
        /// </remarks>
        /// <param name="bitmap">The bitmap to check.</param>
        /// <returns>
        /// Whether the <see cref="InteropBitmap"/> instance is displayed by the Windows Composition engine;
        /// otherwise, false.
        /// </returns>
        public static bool IsDisplayed(this InteropBitmap bitmap)
        {
            // Check if initialization is successful
            if (!InteropBitmapReflectionMembersInitialzedCorrectly)
                return true;

            // Get DUCE.MultiChannelResource
            var p = s_duceResourceField!.GetValue(bitmap);
            // With no resource object the bitmap has never been sent to composition, so it counts
            // as not displayed.
            if (p == null)
                return false;

            // Get DUCE.MultiChannelResource channel count, if it is 0, the bitmap is not on any channel.
            if ((int)s_getChannelCountMethod!.Invoke(p, null) == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Invalidates the provided <see cref="InteropBitmap"/> instance for the area specified by using whether the image is shown at the moment or not.
        /// </summary>
        /// <param name="bitmap">The bitmap to be invalidated.</param>
        /// <param name="dirtyRect">The rectangle to be invalidated.</param>
        public static void InvalidateForDisplay(this InteropBitmap? bitmap, Int32Rect? dirtyRect = null)
        {
            if (bitmap == null)
                return;

            // When the bitmap is hidden, the invalidation is queued for later. Otherwise, or when
            // reflection is unavailable, the bitmap is invalidated now, merged with any rectangle
            // already pending.
            if (!InvokeInvalidateOnGetDisplayed(bitmap, dirtyRect))
                InnerInvalidate(bitmap, dirtyRect, true);
        }

        /// <summary>
        /// Defers the invalidation of the provided <see cref="InteropBitmap"/> instance until it is displayed by the Windows Composition engine.
        /// </summary>
        /// <param name="bitmap">The bitmap to be invalidated.</param>
        /// <param name="dirtyRect">The rectangle to be invalidated.</param>
        /// <returns>
        /// True if the bitmap wasn't on the channel and its invalidation was deferred; the invalidation occurs on the next
        /// ResourcesUpdated event of the media context on which the bitmap is displayed.
        /// otherwise, false.
        /// </returns>
        public static bool InvokeInvalidateOnGetDisplayed(this InteropBitmap? bitmap, Int32Rect? dirtyRect = null)
        {
            // Check if initialization is successful
            if (!InteropBitmapReflectionMembersInitialzedCorrectly)
                return false;

            // Only defer if not displayed
            if (bitmap != null && !bitmap.IsDisplayed())
            {
                // The internal handler type can't be referenced directly, so a generic container is bound by reflection
                // and forwards the call to a closure, which can remove the handler later.
                IActionContainer<bool> value;
                Delegate? internalHandler;
                // The bitmap is queued even if the media context turns out to be null, so a later
                // forced InnerInvalidate still finds its pending rectangle. A bitmap already
                // waiting keeps its one handler.
                var alreadyWaiting = TryGetRectToInvalidate(bitmap, out _, false);
                var entry = AddInteropBitmapToInvalidate(bitmap, dirtyRect);
                // MediaContext.From takes the bitmap's Dispatcher, so this must run on the thread
                // that owns the bitmap.
                var mediaContext = s_mediaContextFromMethod!.Invoke(null, new object[] { bitmap.Dispatcher });
                if (mediaContext != null && !alreadyWaiting)
                {
                    // The container is closed over the internal Channel type so that its Raise
                    // method matches the ResourcesUpdatedHandler signature.
                    value = (IActionContainer<bool>)Activator.CreateInstance(typeof(ActionContainer<,>).MakeGenericType(s_channelType!, typeof(bool)));
                    internalHandler = Delegate.CreateDelegate(s_resourcesUpdatedHandler!, value, "Raise");

                    // The handler runs on every ResourcesUpdated event until the bitmap is
                    // displayed or has been collected; then it unsubscribes and clears itself so
                    // the closure is released.
                    value.Handler = (object a, bool b) =>
                        {
                            if (entry.Key.TryGetTarget(out var interopBitmap))
                            {
                                if (interopBitmap.IsDisplayed())
                                {
                                    // force is false here, so the rectangle stored in the queue is
                                    // used, not the one captured when the deferral was made.
                                    InnerInvalidate(interopBitmap, null, false);
                                    s_resourcesUpdatedEvent!.RemoveMethod!.Invoke(mediaContext, new object[] { internalHandler });
                                    value.Handler = null;
                                }
                            }
                            else
                            {
                                RemoveInvalidatedInteropBitmap(null);
                                s_resourcesUpdatedEvent!.RemoveMethod!.Invoke(mediaContext, new object[] { internalHandler });
                                value.Handler = null;
                            }
                        };
                    s_resourcesUpdatedEvent!.AddMethod!.Invoke(mediaContext, new object[] { internalHandler });
                }
                // True is returned even when no media context was found and nothing was
                // subscribed.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the DPI resolution of the <see cref="BitmapSource"/> 
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="dpiX"></param>
        /// <param name="dpiY"></param>
        /// <returns></returns>
        public static bool TrySetDpi(this InteropBitmap bitmap, double dpiX, double dpiY)
        {
            // Exact equality check; when the DPI already matches, no reflection is done.
            if (bitmap.DpiX == dpiX && bitmap.DpiY == dpiY)
                return true;

            // Validate the private members used by this method
            var backingFieldX = typeof(BitmapSource).GetField("_dpiX", BindingFlags.Instance | BindingFlags.NonPublic);
            var backingFieldY = typeof(BitmapSource).GetField("_dpiY", BindingFlags.Instance | BindingFlags.NonPublic);
            var unmanagedSourceField = typeof(InteropBitmap).GetField("_unmanagedSource", BindingFlags.Instance | BindingFlags.NonPublic);
            var wicInterfaceField = typeof(BitmapSource).GetField("_wicSource", BindingFlags.Instance | BindingFlags.NonPublic);
            if (backingFieldX != null && backingFieldY != null && unmanagedSourceField != null && wicInterfaceField != null)
            {
                try
                {
                    // The native WIC resolution is changed first; the managed DpiX and DpiY fields
                    // are updated only if that call succeeds.
                    if (NativeMethods.SetResolution((Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid)unmanagedSourceField.GetValue(bitmap)!, dpiX, dpiY) < 0)
                        return false;
                    backingFieldX.SetValue(bitmap, dpiX);
                    backingFieldY.SetValue(bitmap, dpiY);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Creates a 32-bit BGR encoded <see cref="InteropBitmap"/> object, which can be used for fast reading and writing. 
        /// This method should be used instead of constructing the <see cref="InteropBitmap"/> directly because the constructor 
        /// might not align the image in the written memory to fit different needs. (This function aligns the image properly.)
        /// </summary>
        /// <param name="width">The width of the image.</param>
        /// <param name="height">The height of the image.</param>
        /// <param name="memory"></param>
        /// <returns>The 32-bit BGR encoded <see cref="InteropBitmap"/> object.</returns>
        public static InteropBitmap CreateBgr32InteropBitmap(int width, int height, out MappedMemory memory)
        {
            // Compatible step. (0x40 == 64, step should be a multiple of 64.)
            int step = MakeCompatibleStep(width * 4);

            // Compatible size. There are some unused bytes, but making exact size caused corruptive behaviour on GPU side.
            int size = MakeSizeCompatible(step * height);

            // Create memory mapped memory. The pixel step size is 32 bit (4 bytes).
            memory = new MappedMemory(size);
            // The section handle is owned by memory, which must stay alive as long as the bitmap
            // uses it.
            return (InteropBitmap)Imaging.CreateBitmapSourceFromMemorySection(memory.MemorySectionHandle, width, height, PixelFormats.Bgr32, step, 0);
        }

        /// <summary>
        /// Make stride compatible, to properly align image in the memory.
        /// </summary>
        /// <param name="step">The step to make compatible.</param>
        /// <returns>The compatible step (aligned to 64 byte blocks).</returns>
        public static int MakeCompatibleStep(int step)
        {
            // Rounds up to the next multiple of 64. For example, width 100 gives 400 bytes, and
            // (400+63)/64*64 = 448.
            return (step + ByteAlignement - 1) / ByteAlignement * ByteAlignement; // = ((step + A - 1) / A) * A
        }

        /// <summary>
        /// Make size compatible, to properly align image in the memory.
        /// </summary>
        /// <param name="size">The size to make compatible.</param>
        /// <returns>The compatible size (with unused space at the end, if it isn't aligned at 64 byte blocks).</returns>
        public static int MakeSizeCompatible(int size)
        {
            // Adds 63 bytes of slack instead of rounding; for example 448*10 = 4480 becomes 4543.
            // int overflow is not checked.
            return size + ByteAlignement - 1; // = (size + A - 1);
        }

        /// <summary>
        /// Asynchroniously invalidates the specified <see cref="InteropBitmap"/>.
        /// </summary>
        /// <remarks>
        /// Although InteropBitmap documentation recommends to invalidate the bitmap on an STA thread, it is actually a bad practice. 
        /// The InteropBitmap instances (similarly to WPF Image instances) are freezabled, they should be updated on the specified STA thread
        /// and then the object must be frozen before another thread can work with it. It will be synchronized from that thread then to the
        /// UI thread (if not frozen, the read action in a different thread will always invoke on the dispatcher).
        /// </remarks>
        /// <param name="bitmap">The bitmap to invalidate asynchroniously.</param>
        /// <param name="dirtyRect">The dirty area to invalidate.</param>
        public static void AsyncInvalidate(this InteropBitmap bitmap, Int32Rect? dirtyRect = null)
        {
            // Render priority queues the invalidation before the next render pass on the bitmap's
            // own dispatcher thread.
            bitmap.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => Invalidate(bitmap, dirtyRect)));
        }

        private interface IActionContainer<T>
        {
            Action<object, T>? Handler { get; set; }
        }

        /// <summary>
        /// TParam1 is filled in by reflection with the internal Channel type, and the channel is
        /// passed on boxed as object.
        /// </summary>
        private class ActionContainer<TParam1, TParam2> : IActionContainer<TParam2>
        {
            public Action<object, TParam2>? Handler { get; set; }

            public void Raise(TParam1 p1, TParam2 p2)
            {
                Handler?.Invoke(p1!, p2);
            }
        }

        private static class NativeMethods
        {
            /// <summary>
            /// The entry point name must match the export of WindowsCodecs.dll exactly. The int
            /// result is an HRESULT.
            /// </summary>
            [SuppressUnmanagedCodeSecurity]
            [DllImport("WindowsCodecs.dll", EntryPoint = "IWICBitmap_SetResolution_Proxy")]
            internal static extern int SetResolution(Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid safeMILHandle, double dpiX, double dpiY);
        }
    }
}
