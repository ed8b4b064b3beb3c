/*
 * Gives a TreeView the explorer theme through SetWindowTheme from uxtheme.dll; on older systems
 * the call is skipped and the default look stays.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace miniAlert
{
    // Vista 及以后的 Windows 上让树形控件使用资源管理器的样式
    public static class Win7StyleHelper
    {
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        private static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

        public static void ApplyTreeViewThemeStyles(TreeView treeView)
        {
            // Reading treeView.Handle creates the native window if it does not exist yet.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
                SetWindowTheme(treeView.Handle, "explorer", null);
        }
    }
}
