/*
 * Native stand-in for Kernel32.dll's SetLocalTime, for a machine without Windows. It checks the
 * SYSTEMTIME it is given as Windows does and answers nonzero for a valid time, 0 otherwise; it
 * never changes this machine's clock.
 */
typedef struct
{
    unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

int SetLocalTime(const SYSTEMTIME *t)
{
    static const int days[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    int leap, last;

    if (t == 0 || t->wYear < 1601 || t->wYear > 30827 || t->wMonth < 1 || t->wMonth > 12)
        return 0;
    leap = (t->wYear % 4 == 0 && t->wYear % 100 != 0) || t->wYear % 400 == 0;
    last = days[t->wMonth - 1] + (t->wMonth == 2 && leap);
    return t->wDay >= 1 && t->wDay <= last && t->wHour < 24 && t->wMinute < 60 && t->wSecond < 60
        && t->wMilliseconds < 1000;
}
