/*
 * User32.dll 的替身（Mono/X11 下使用）：只有 PostMessage。
 * Mono 的 X11 WinForms 把类型为 _SWF_PostMessageAtom 的 ClientMessage 当作投递的消息，
 * data.l[0..3] = hwnd, msg, wParam, lParam，在界面线程上分发给窗口的 WndProc。
 */
#include <X11/Xlib.h>
#include <string.h>

void *PostMessage(void *hwnd, int msg, void *wParam, void *lParam)
{
    Display *display = XOpenDisplay(NULL);
    XEvent event;

    if (display == NULL)
        return NULL;
    memset(&event, 0, sizeof(event));
    event.xclient.type = ClientMessage;
    event.xclient.window = (Window)hwnd;
    event.xclient.message_type = XInternAtom(display, "_SWF_PostMessageAtom", False);
    event.xclient.format = 32;
    event.xclient.data.l[0] = (long)hwnd;
    event.xclient.data.l[1] = msg;
    event.xclient.data.l[2] = (long)wParam;
    event.xclient.data.l[3] = (long)lParam;
    XSendEvent(display, (Window)hwnd, False, 0, &event);
    XFlush(display);
    XCloseDisplay(display);
    return (void *)1;
}
