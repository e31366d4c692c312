using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

// Finds and raises top-level windows by their title (Windows only; elsewhere there are none to find).
public static class MSWindows
{
    private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

    [DllImport("user32.dll")]
    private static extern bool EnumWindows(EnumWindowsProc enumProc, IntPtr lParam);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetWindowText(IntPtr hWnd, StringBuilder strText, int maxCount);

    [DllImport("user32.dll")]
    private static extern int GetWindowTextLength(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
    private static extern bool SetForegroundWindowNative(IntPtr hWnd);

    private const int SW_RESTORE = 9;

    public static List<IntPtr> FindWindowsWithText(string _titleText)
    {
        List<IntPtr> windows = new List<IntPtr>();
        if (!OperatingSystem.IsWindows())
        {
            return windows;
        }
        EnumWindows(delegate (IntPtr wnd, IntPtr param)
        {
            int size = GetWindowTextLength(wnd);
            if (size > 0)
            {
                StringBuilder sb = new StringBuilder(size + 1);
                GetWindowText(wnd, sb, sb.Capacity);
                if (sb.ToString().Contains(_titleText))
                {
                    windows.Add(wnd);
                }
            }
            return true;
        }, IntPtr.Zero);
        return windows;
    }

    public static void RestoreWindow(IntPtr _window)
    {
        if (OperatingSystem.IsWindows())
        {
            ShowWindow(_window, SW_RESTORE);
        }
    }

    public static void SetForegroundWindow(IntPtr _window)
    {
        if (OperatingSystem.IsWindows())
        {
            SetForegroundWindowNative(_window);
        }
    }
}
