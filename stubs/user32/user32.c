/* Stand-in for user32.dll's PostMessage on Linux, loaded by Mono as libuser32.so
   (written for this project). Windows itself is not rebuilt here: this library cannot
   reach Mono's own message queue, so it posts nothing. */
#include <stdint.h>

/* Returns a Win32 BOOL: 0, as PostMessage does when the message was not posted. */
int PostMessage(void *hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
    (void)hwnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}
