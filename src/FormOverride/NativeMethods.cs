/*
 * Declares user32 functions that get a window's system menu and add items to it, plus
 * WM_SYSCOMMAND, the message a window receives when a system-menu item is chosen.
 */
using System;
using System.Runtime.InteropServices;

namespace NetDiskPRJ.Common.FormOverride
{
    class NativeMethods
    {
        /// <summary>
        /// SetLastError lets a caller read a failure code through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool InsertMenu(IntPtr hMenu, int wPosition, int wFlags, int wIDNewItem, string lpNewItem);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool AppendMenu(IntPtr hMenu, int wFlags, int wIDNewItem, string lpNewItem);

        public static readonly IntPtr TRUE = new IntPtr(1);

        public const int WM_SYSCOMMAND = 0x112;
    }
}
