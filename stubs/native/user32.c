/*
 * Native stand-in for user32's EnableWindow, ShowWindow and SetWindowPos, for a machine without
 * Windows and its windows. It keeps each handle's enabled and shown state (a window starts
 * enabled and shown) and answers as Win32 does; a zero handle answers 0.
 */
#include <stdlib.h>

#define SW_HIDE 0

struct window
{
    void *handle;
    int disabled, hidden;
    struct window *next;
};

static struct window *windows;

static struct window *find(void *handle)
{
    struct window *w;
    for (w = windows; w != NULL; w = w->next)
        if (w->handle == handle)
            return w;
    w = calloc(1, sizeof *w);
    if (w == NULL)
        abort();
    w->handle = handle;
    w->next = windows;
    windows = w;
    return w;
}

/* Nonzero when the window was disabled before. */
int EnableWindow(void *hWnd, int bEnable)
{
    struct window *w;
    int was;
    if (hWnd == NULL)
        return 0;
    w = find(hWnd);
    was = w->disabled;
    w->disabled = !bEnable;
    return was;
}

/* Nonzero when the window was shown before. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    struct window *w;
    int was;
    if (hWnd == NULL)
        return 0;
    w = find(hWnd);
    was = !w->hidden;
    w->hidden = nCmdShow == SW_HIDE;
    return was;
}

int SetWindowPos(void *hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, unsigned int uFlags)
{
    return hWnd != NULL;
}
