/* Stand-in for Windows' shell32.dll: Mono loads it as libshell32.so for "shell32.dll".
 * SHChangeNotify tells Explorer that associations changed; that shell is not here, so it only
 * prints the event id it was given. */
#include <stdio.h>

void SHChangeNotify(unsigned int wEventId, unsigned int uFlags, const void *dwItem1, const void *dwItem2)
{
    (void)uFlags;
    (void)dwItem1;
    (void)dwItem2;
    printf("SHChangeNotify 0x%x\n", wEventId);
    fflush(stdout);
}
