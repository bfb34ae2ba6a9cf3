/* Stand-in for WinMM.dll's PlaySound (Windows sound output, a device not had here).
 * It plays nothing: it checks what the call can check on this machine and returns
 * the BOOL the caller reads. A file name must name an existing RIFF/WAVE file;
 * a stop call (no name, SND_PURGE) succeeds. */
#include <stdio.h>
#include <string.h>

#define SND_FILENAME 0x00020000
#define SND_PURGE 0x0040

int PlaySound(const char *name, int module, int flags)
{
    unsigned char head[12];
    size_t n;
    FILE *f;

    (void)module;
    if (name == NULL)
        return (flags & SND_PURGE) != 0;
    if (!(flags & SND_FILENAME) || (f = fopen(name, "rb")) == NULL)
        return 0;
    n = fread(head, 1, sizeof head, f);
    fclose(f);
    return n == sizeof head && memcmp(head, "RIFF", 4) == 0 && memcmp(head + 8, "WAVE", 4) == 0;
}
