/* Stand-in for the few kernel32.dll calls that Obtanix.Utility makes (HiResTimer, Win32LibraryHandle) and QuaviZo's
   GetShortPathName, for Mono on Linux: the timer calls read clock_gettime, the library calls go to dlopen, dlsym and
   dlclose, and a path is its own short form. Mapped to "kernel32.dll" and "Kernel32" by Obtanix.Utility.dll.config and
   QuaviZo.dll.config. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec now;
    if (clock_gettime(CLOCK_MONOTONIC, &now) != 0)
        return 0;
    *count = (int64_t)now.tv_sec * 1000000000 + now.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000;
    return 1;
}

/* LoadLibrary is declared CharSet.Unicode: the path comes as UTF-16, turned here into UTF-8 for dlopen. */
void *LoadLibrary(const uint16_t *path)
{
    size_t length = 0, out = 0, i;
    char *utf8;
    void *module;
    while (path[length])
        length++;
    utf8 = malloc(length * 3 + 1);
    if (!utf8)
        return NULL;
    for (i = 0; i < length; i++) {
        uint32_t c = path[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length && path[i + 1] >= 0xDC00 && path[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (path[++i] - 0xDC00);
        if (c < 0x80) {
            utf8[out++] = (char)c;
        } else if (c < 0x800) {
            utf8[out++] = (char)(0xC0 | (c >> 6));
            utf8[out++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            utf8[out++] = (char)(0xE0 | (c >> 12));
            utf8[out++] = (char)(0x80 | ((c >> 6) & 0x3F));
            utf8[out++] = (char)(0x80 | (c & 0x3F));
        } else {
            utf8[out++] = (char)(0xF0 | (c >> 18));
            utf8[out++] = (char)(0x80 | ((c >> 12) & 0x3F));
            utf8[out++] = (char)(0x80 | ((c >> 6) & 0x3F));
            utf8[out++] = (char)(0x80 | (c & 0x3F));
        }
    }
    utf8[out] = 0;
    module = dlopen(utf8, RTLD_NOW | RTLD_LOCAL);
    free(utf8);
    return module;
}

void *GetProcAddress(void *module, const char *name)
{
    return module ? dlsym(module, name) : NULL;
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}

/* GetShortPathName (CharSet.Auto: UTF-8 strings under Mono): the path is copied as it is. As in Win32, the length copied
   without the terminating null, or the size needed with it when the buffer is too small. */
int GetShortPathName(const char *path, char *shortPath, int length)
{
    int needed = (int)strlen(path);
    if (needed >= length)
        return needed + 1;
    memcpy(shortPath, path, needed + 1);
    return needed;
}
