/* Stand-in for the Windows calls the plug-in makes through user32.dll (SendMessage, PostMessage, EnableWindow,
   SetFocus, GetAsyncKeyState) and wininet.dll (InternetGetConnectedState), which Mono on Linux lacks.
   Window calls go to the handler whose address the host (AcadHost) puts in the ACADHOST_WINAPI environment
   variable, so they reach the WinForms windows of the process; without a host they do nothing and answer 0.
   InternetGetConnectedState answers "not connected". */
#include <stdint.h>
#include <stdlib.h>

typedef intptr_t (*handler_t)(int call, intptr_t hwnd, intptr_t a, intptr_t b, intptr_t c);

static intptr_t call(int what, intptr_t hwnd, intptr_t a, intptr_t b, intptr_t c)
{
    const char *address = getenv("ACADHOST_WINAPI");
    handler_t handler = address ? (handler_t)(intptr_t)strtoull(address, NULL, 16) : NULL;
    return handler ? handler(what, hwnd, a, b, c) : 0;
}

int SendMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam) { return (int)call(0, hwnd, msg, wparam, lparam); }
int PostMessage(intptr_t hwnd, int msg, int wparam, int lparam) { return (int)call(1, hwnd, msg, wparam, lparam); }
int EnableWindow(intptr_t hwnd, int enable) { return (int)call(2, hwnd, enable, 0, 0); }
int SetFocus(intptr_t hwnd) { return (int)call(3, hwnd, 0, 0, 0); }
short GetAsyncKeyState(int key) { return (short)call(4, 0, key, 0, 0); }

int InternetGetConnectedState(int *flags, int reserved)
{
    if (flags) *flags = 0;
    return 0;
}
