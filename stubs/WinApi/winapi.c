/*
 * Stand-in for the Windows API (shell32, and later gdi32 and user32) under Mono on Linux.
 * It is not the Windows host: each function does the plain work its callers in this
 * project need. Each program's App.config maps the Windows DLL names here with <dllmap>.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <errno.h>
#include <sys/stat.h>

#define MAX_PATH 260
#define CSIDL_COMMON_STARTUP 0x18

static int make_dirs(const char *path)
{
    char buf[4096];
    size_t len = strlen(path);
    if (len == 0 || len >= sizeof(buf)) return 0;
    strcpy(buf, path);
    for (char *p = buf + 1; *p; p++) {
        if (*p == '/') {
            *p = 0;
            if (mkdir(buf, 0755) != 0 && errno != EEXIST) return 0;
            *p = '/';
        }
    }
    return mkdir(buf, 0755) == 0 || errno == EEXIST;
}

/* shell32: the all-users startup folder comes from WINAPI_COMMON_STARTUP, else
 * ~/.winapi/Common Startup. The folder is made only when the caller asks (fCreate). */
int SHGetSpecialFolderPath(void *hwndOwner, char *lpszPath, int nFolder, int fCreate)
{
    char buf[4096];
    const char *dir;
    (void)hwndOwner;
    if (lpszPath == NULL) return 0;
    lpszPath[0] = 0;
    if (nFolder != CSIDL_COMMON_STARTUP) return 0;
    dir = getenv("WINAPI_COMMON_STARTUP");
    if (dir == NULL || dir[0] == 0) {
        const char *home = getenv("HOME");
        snprintf(buf, sizeof(buf), "%s/.winapi/Common Startup", home ? home : "");
        dir = buf;
    }
    if (strlen(dir) >= MAX_PATH) return 0;
    if (fCreate && !make_dirs(dir)) return 0;
    strcpy(lpszPath, dir);
    return 1;
}
