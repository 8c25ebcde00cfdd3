/*
 * Watches the system clipboard for one WPF window and raises ClipboardChanged when its content
 * changes. The constructor hooks the window's message procedure and registers the window handle in
 * one of two ways. When the OS major version is below 6, it joins the older clipboard viewer
 * chain; otherwise it adds itself as a clipboard format listener. WndProc then turns the matching
 * notification into the event, and in chain mode it also passes messages on to the next viewer. On
 * WM_DESTROY the object disposes itself, which removes the hook and undoes the registration with
 * the API of the mode that was chosen.
 */
using System;
using System.Windows.Interop;
using Microsoft.VisualStudio.Themes;

namespace VsColorManager
{
    internal class ClipboardViewer : Microsoft.VisualStudio.PlatformUI.DisposableObject
    {
        private const int WM_DESTROY = 0x0002;
        private const int WM_DRAWCLIPBOARD = 0x0308;
        private const int WM_CHANGECBCHAIN = 0x030D;
        private const int WM_CLIPBOARDUPDATE = 0x031D;

        public ClipboardViewer(HwndSource hwndSource)
        {
            if (hwndSource == null)
                throw new ArgumentNullException("hwndSource");

            HwndSource = hwndSource;
            Handle = hwndSource.Handle;

            hwndSource.AddHook(WndProc);

            // The mode is decided once and kept in a property, so that disposal can undo the
            // registration with the same API that made it.
            UseClipboardChain = Environment.OSVersion.Version.Major < 6;
            if (UseClipboardChain)
            {
                // SetClipboardViewer returns the window that was first in the chain before this
                // one; it is stored so messages can be forwarded to it.
                NextClipboardViewer = NativeMethods.SetClipboardViewer(hwndSource.Handle);
            }
            else
            {
                NativeMethods.AddClipboardFormatListener(hwndSource.Handle);
            }
        }

        public event EventHandler ClipboardChanged;

        private HwndSource HwndSource
        {
            get;
            set;
        }

        private IntPtr NextClipboardViewer
        {
            get;
            set;
        }

        private IntPtr Handle
        {
            get;
            set;
        }

        private bool UseClipboardChain
        {
            get;
            set;
        }

        /// <summary>
        /// Every case returns zero and leaves handled false, so each message still goes on to the
        /// window's own processing after this hook sees it.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (message)
            {
                case WM_CLIPBOARDUPDATE:
                    RaiseClipboardChanged();
                    break;

                case WM_DRAWCLIPBOARD:
                    RaiseClipboardChanged();
                    // Each viewer in the chain must pass WM_DRAWCLIPBOARD on; if it did not, the
                    // viewers after this one would stop being told about clipboard changes.
                    NativeMethods.SendMessage(NextClipboardViewer, message, wParam, lParam);
                    break;

                case WM_CHANGECBCHAIN:
                    // wParam is the window that is leaving the chain and lParam is the window
                    // after it. If the leaving window is our next viewer, we link to its
                    // successor; otherwise the message is passed further down the chain.
                    if (wParam == NextClipboardViewer)
                    {
                        NextClipboardViewer = lParam;
                    }
                    else
                    {
                        NativeMethods.SendMessage(NextClipboardViewer, message, wParam, lParam);
                    }
                    break;

                case WM_DESTROY:
                    Dispose();
                    break;

                default:
                    break;
            }

            return IntPtr.Zero;
        }

        protected override void DisposeManagedResources()
        {
            base.DisposeManagedResources();
            HwndSource.RemoveHook(WndProc);
        }

        protected override void DisposeNativeResources()
        {
            base.DisposeNativeResources();

            if (UseClipboardChain)
            {
                // This uses the handle saved in the constructor, so the chain is repaired with the
                // same handle that joined it.
                NativeMethods.ChangeClipboardChain(Handle, NextClipboardViewer);
            }
            else
            {
                NativeMethods.RemoveClipboardFormatListener(Handle);
            }
        }

        private void RaiseClipboardChanged()
        {
            // The delegate is copied to a local first, so a handler that is removed between the
            // null check and the call cannot lead to a call through null.
            EventHandler handlers = ClipboardChanged;
            if (handlers != null)
            {
                handlers(this, EventArgs.Empty);
            }
        }
    }
}
