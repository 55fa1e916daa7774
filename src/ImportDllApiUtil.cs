/*
 * Declares P/Invoke entry points: image sizing and resampling in apsimage.dll, setting the local
 * clock through kernel32, and enabling, showing and positioning windows through user32.
 */
using System;
using System.Runtime.InteropServices;

namespace NetDiskPRJ.Common
{
    public class ImportDllApiUtil
    {
        #region apsimage.dll

        /// <summary>
        /// The library path is relative, so the DLL must be found under an ImportDlls folder when
        /// it loads; GetImageSize writes the file's width and height into the two ref arguments.
        /// </summary>
        [DllImport("ImportDlls/apsimage.dll")]
        public static extern bool GetImageSize(string lpszPathName, ref uint dwWidth, ref uint dwHeight);
        //获取图片的宽度和高度

        [DllImport("ImportDlls/apsimage.dll")]
        public static extern bool Resample(string lpszSrcPathName, string lpszDestPathName, int newWidth, int newHeight);

        #endregion

        #region Kernel32.dll
        //设置系统时间

        public struct str_SystemTime
        {
            /// <summary>
            /// The field order and ushort sizes must match the Win32 SYSTEMTIME layout, because
            /// SetLocalTime reads this struct by reference.
            /// </summary>
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMiliseconds;
        }

        //设置系统时间方法
        [DllImport("Kernel32.dll")]
        public static extern int SetLocalTime(ref str_SystemTime systimeptr);
        #endregion

        //窗体设置可用性
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern int EnableWindow(IntPtr hwnd, bool bEnable); //true,窗体可用
        //窗体设置显示状态
        //参数：nCmdShow
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int flags);
        //show window ,调整大小
        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
    }
}
