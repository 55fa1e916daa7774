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

/* Sets a window's flag and answers what it was. */
static int swap(int *flag, int value)
{
    int was = *flag;
    *flag = value;
    return was;
}

/* Nonzero when the window was disabled before. */
int EnableWindow(void *hWnd, int bEnable)
{
    return hWnd == NULL ? 0 : swap(&find(hWnd)->disabled, !bEnable);
}

/* Nonzero when the window was shown before. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    return hWnd == NULL ? 0 : !swap(&find(hWnd)->hidden, nCmdShow == SW_HIDE);
}

int SetWindowPos(void *hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, unsigned int uFlags)
{
    return hWnd != NULL;
}
