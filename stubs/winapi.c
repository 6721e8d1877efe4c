/*
 * Stand-in for the Windows API calls the program makes (User32, user32.dll, Winmm.dll) when it
 * runs under Mono on Linux, where Windows itself is not there. It is not Windows: each function
 * succeeds and writes one line to stderr naming the call and what it carries. No tooltip window
 * is drawn, no sound is played and no message reaches another process.
 * Built by src/myreminders.csproj with gcc; src/App.config maps the three library names here.
 */
#include <stdio.h>
#include <stdint.h>

typedef struct { int32_t left, top, right, bottom; } RECT;

typedef struct {
    int32_t cbSize;
    int32_t uFlags;
    void *hwnd;
    void *uId;
    RECT rect;
    void *hinst;
    const char *lpszText;
    uint32_t lParam;
} TOOLINFO;

#define WM_USER 0x0400
#define TTM_TRACKACTIVATE (WM_USER + 17)
#define TTM_TRACKPOSITION (WM_USER + 18)
#define TTM_SETMAXTIPWIDTH (WM_USER + 24)
#define TTM_SETTITLE (WM_USER + 33)
#define TTM_ADDTOOL (WM_USER + 50)

/* Writes a text in quotes on the current line, its line breaks as \n. */
static void put(const char *s)
{
    if (!s) { fputs("(null)", stderr); return; }
    fputc('"', stderr);
    for (; *s; s++)
        if (*s == '\n') fputs("\\n", stderr);
        else if (*s != '\r') fputc(*s, stderr);
    fputc('"', stderr);
}

int SetWindowPos(void *hWnd, void *hWndInsertAfter, int x, int y, int cx, int cy, int uFlags)
{
    fprintf(stderr, "winapi: SetWindowPos hwnd=%p after=%p x=%d y=%d cx=%d cy=%d flags=0x%x\n",
            hWnd, hWndInsertAfter, x, y, cx, cy, uFlags);
    return 1;
}

/* The window's size is not known here: the client rectangle comes back empty. */
int GetClientRect(void *hWnd, RECT *rect)
{
    rect->left = rect->top = rect->right = rect->bottom = 0;
    fprintf(stderr, "winapi: GetClientRect hwnd=%p\n", hWnd);
    return 1;
}

/* Screen and client coordinates are taken as the same. */
int ClientToScreen(void *hWnd, RECT *point)
{
    fprintf(stderr, "winapi: ClientToScreen hwnd=%p x=%d y=%d\n", hWnd, point->left, point->top);
    return 1;
}

int SendMessage(void *hWnd, int msg, int wParam, intptr_t lParam)
{
    switch (msg) {
    case TTM_ADDTOOL:
        fprintf(stderr, "winapi: SendMessage TTM_ADDTOOL hwnd=%p text=", hWnd);
        put(((TOOLINFO *)lParam)->lpszText);
        fputc('\n', stderr);
        break;
    case TTM_SETTITLE:
        fprintf(stderr, "winapi: SendMessage TTM_SETTITLE hwnd=%p icon=%d title=", hWnd, wParam);
        put((const char *)lParam);
        fputc('\n', stderr);
        break;
    case TTM_TRACKACTIVATE:
        fprintf(stderr, "winapi: SendMessage TTM_TRACKACTIVATE hwnd=%p show=%d\n", hWnd, wParam);
        break;
    case TTM_TRACKPOSITION:
        fprintf(stderr, "winapi: SendMessage TTM_TRACKPOSITION hwnd=%p x=%d y=%d\n", hWnd,
                (int16_t)(lParam & 0xffff), (int16_t)((lParam >> 16) & 0xffff));
        break;
    case TTM_SETMAXTIPWIDTH:
        fprintf(stderr, "winapi: SendMessage TTM_SETMAXTIPWIDTH hwnd=%p width=%d\n", hWnd, (int)lParam);
        break;
    default:
        fprintf(stderr, "winapi: SendMessage hwnd=%p msg=0x%x wParam=%d lParam=%ld\n", hWnd, msg, wParam,
                (long)lParam);
    }
    return 0;
}

/* With SND_MEMORY the sound is a RIFF file in memory; its size is the RIFF length plus 8. */
int PlaySound(const unsigned char *data, void *hMod, uint32_t flags)
{
    uint32_t size = 0;
    if (data && data[0] == 'R' && data[1] == 'I' && data[2] == 'F' && data[3] == 'F')
        size = (data[4] | data[5] << 8 | data[6] << 16 | (uint32_t)data[7] << 24) + 8;
    fprintf(stderr, "winapi: PlaySound %u bytes flags=0x%x\n", size, flags);
    return 1;
}

int PostThreadMessage(int threadId, int msg, int wParam, int lParam)
{
    fprintf(stderr, "winapi: PostThreadMessage thread=%d msg=0x%x wParam=%d lParam=%d\n", threadId, msg,
            wParam, lParam);
    return 1;
}
