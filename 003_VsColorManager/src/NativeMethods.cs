using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Themes
{
    /// <summary>
    /// The user32 functions and constants that the clipboard viewer, the registry access and the
    /// system colour helper call.
    /// </summary>
    internal static class NativeMethods
    {
        // Sends or posts a message to every top-level window.
        internal static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

        internal const int WM_SYSCOLORCHANGE = 0x0015;

        // SendMessageTimeout returns at once for a window that does not answer, instead of
        // waiting the full time-out.
        internal const int SMTO_ABORTIFHUNG = 0x0002;

        [DllImport("user32.dll")]
        internal static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool RemoveClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessageTimeout(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam,
            int flags, int timeout, out IntPtr result);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        // Returns the colour as a COLORREF, 0x00BBGGRR.
        [DllImport("user32.dll")]
        internal static extern uint GetSysColor(int index);
    }
}
