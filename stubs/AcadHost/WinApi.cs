// Part of the host: answers the user32 calls that stubs/WinApi/libwinapi.so hands on (SendMessage, PostMessage,
// EnableWindow, SetFocus, GetAsyncKeyState) with the process's WinForms windows. The library finds this handler
// through the ACADHOST_WINAPI environment variable, which holds its address.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AcadHost
{
    static class WinApi
    {
        delegate IntPtr Handler(int call, IntPtr hwnd, IntPtr a, IntPtr b, IntPtr c);

        static readonly Handler handler = Handle;

        public static void Register() =>
            Environment.SetEnvironmentVariable("ACADHOST_WINAPI", Marshal.GetFunctionPointerForDelegate(handler).ToInt64().ToString("x"));

        static IntPtr Handle(int call, IntPtr hwnd, IntPtr a, IntPtr b, IntPtr c)
        {
            try
            {
                if (call == 4) return (IntPtr)(KeyDown((int)a) ? 0x8000 : 0);
                var control = hwnd == IntPtr.Zero ? null : Control.FromHandle(hwnd);
                if (control == null) return IntPtr.Zero;
                switch (call)
                {
                    case 0: return Deliver(control, (int)a, b, c);
                    case 1: control.BeginInvoke((Action)(() => Deliver(control, (int)a, b, c))); return (IntPtr)1;
                    case 2:
                        bool wasDisabled = !control.Enabled;
                        control.Enabled = a != IntPtr.Zero;
                        return (IntPtr)(wasDisabled ? 1 : 0);
                    case 3: control.Focus(); break;
                }
            }
            catch (Exception) { }
            return IntPtr.Zero;
        }

        static bool KeyDown(int key)
        {
            var keys = Control.ModifierKeys;
            return key == 16 ? (keys & Keys.Shift) != 0 : key == 17 ? (keys & Keys.Control) != 0 : key == 18 && (keys & Keys.Alt) != 0;
        }

        /// <summary>Hands a message to the window's WndProc, as Windows does.</summary>
        static IntPtr Deliver(Control control, int msg, IntPtr wParam, IntPtr lParam)
        {
            var args = new object[] { Message.Create(control.Handle, msg, wParam, lParam) };
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
            return ((Message)args[0]).Result;
        }
    }
}
