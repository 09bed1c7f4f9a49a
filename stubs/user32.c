/* Stand-in for user32.dll, the Windows window manager, built off Windows as user32.dll beside
 * the program. Mono's TabControl has no native up-down child window, so GetWindow finds no
 * window and every other call answers empty or zero. */
#include <stddef.h>
#include <string.h>

typedef struct { int left, top, right, bottom; } RECT;

void *GetWindow(void *hwnd, unsigned int cmd) { return NULL; }

int GetClassName(void *hwnd, char *name, int max)
{
    if (max > 0)
        memset(name, 0, 2);
    return 0;
}

int IsWindowVisible(void *hwnd) { return 0; }

int GetWindowRect(void *hwnd, RECT *rect)
{
    memset(rect, 0, sizeof *rect);
    return 0;
}

int GetClientRect(void *hwnd, RECT *rect)
{
    memset(rect, 0, sizeof *rect);
    return 0;
}

void *GetWindowDC(void *hwnd) { return NULL; }

int ReleaseDC(void *hwnd, void *hdc) { return 0; }

int ValidateRect(void *hwnd, const RECT *rect) { return 0; }
