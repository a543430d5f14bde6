/*
 * Stand-in for the Windows API (shell32, gdi32 and user32) under Mono on Linux.
 * It is not the Windows host: each function does the plain work its callers in this
 * project need. Each program's App.config maps the Windows DLL names here with <dllmap>.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <errno.h>
#include <stdint.h>
#include <unistd.h>
#include <dlfcn.h>
#include <sys/stat.h>
#include <sys/mman.h>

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

/* ---- gdi32 ---------------------------------------------------------------------------
 * A font load counts the faces in the file as Windows reports them (an sfnt font is 1, a
 * TrueType collection is its font count) and fails (0) for anything that is not a font.
 * Loaded files are remembered with a load count, as Windows does, so a remove succeeds only
 * for a file loaded before. */

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_WINDOW_HANDLE 1400
#define HWND_BROADCAST ((intptr_t)0xffff)

static uint32_t be32(const unsigned char *p)
{
    return ((uint32_t)p[0] << 24) | ((uint32_t)p[1] << 16) | ((uint32_t)p[2] << 8) | p[3];
}

/* Number of faces in a font held in memory, 0 when it is not a font. */
static uint32_t count_faces(const unsigned char *data, size_t len)
{
    uint32_t tag;
    if (data == NULL || len < 12) return 0;
    tag = be32(data);
    if (tag == 0x00010000 || tag == 0x74727565 /* true */ || tag == 0x4F54544F /* OTTO */)
        return 1;
    if (tag == 0x74746366 /* ttcf */)
        return be32(data + 8);
    return 0;
}

/* Reads a file named the Windows way (backslashes) or the Unix way. */
static unsigned char *read_file(const char *path, size_t *len, char *unix_path, size_t size)
{
    FILE *f;
    long n;
    unsigned char *buf;
    if (path == NULL || strlen(path) >= size) return NULL;
    strcpy(unix_path, path);
    f = fopen(unix_path, "rb");
    if (f == NULL) {
        for (char *p = unix_path; *p; p++) if (*p == '\\') *p = '/';
        f = fopen(unix_path, "rb");
    }
    if (f == NULL) return NULL;
    if (fseek(f, 0, SEEK_END) != 0 || (n = ftell(f)) < 0 || fseek(f, 0, SEEK_SET) != 0) { fclose(f); return NULL; }
    buf = malloc(n > 0 ? (size_t)n : 1);
    if (buf != NULL && fread(buf, 1, (size_t)n, f) != (size_t)n) { free(buf); buf = NULL; }
    fclose(f);
    *len = (size_t)n;
    return buf;
}

struct loaded_font { char path[4096]; int count; struct loaded_font *next; };
static struct loaded_font *loaded_fonts;

static struct loaded_font *find_loaded(const char *unix_path)
{
    for (struct loaded_font *l = loaded_fonts; l; l = l->next)
        if (strcmp(l->path, unix_path) == 0) return l;
    return NULL;
}

int AddFontResource(const char *lpszFilename)
{
    char unix_path[4096];
    size_t len = 0;
    unsigned char *data = read_file(lpszFilename, &len, unix_path, sizeof(unix_path));
    uint32_t faces;
    struct loaded_font *l;
    if (data == NULL) { errno = ERROR_FILE_NOT_FOUND; return 0; }
    faces = count_faces(data, len);
    free(data);
    if (faces == 0) { errno = ERROR_FILE_NOT_FOUND; return 0; }
    l = find_loaded(unix_path);
    if (l == NULL) {
        l = calloc(1, sizeof(*l));
        if (l == NULL) return 0;
        strcpy(l->path, unix_path);
        l->next = loaded_fonts;
        loaded_fonts = l;
    }
    l->count++;
    errno = 0;
    return (int)faces;
}

int RemoveFontResource(const char *lpFileName)
{
    char unix_path[4096];
    struct loaded_font *l = NULL, **pl;
    if (lpFileName == NULL || strlen(lpFileName) >= sizeof(unix_path)) return 0;
    strcpy(unix_path, lpFileName);
    if (find_loaded(unix_path) == NULL)
        for (char *p = unix_path; *p; p++) if (*p == '\\') *p = '/';
    for (pl = &loaded_fonts; *pl; pl = &(*pl)->next)
        if (strcmp((*pl)->path, unix_path) == 0) { l = *pl; break; }
    if (l == NULL) { errno = ERROR_FILE_NOT_FOUND; return 0; }
    if (--l->count == 0) { *pl = l->next; free(l); }
    errno = 0;
    return 1;
}

/* The font is copied, as GDI does, so the caller may free its buffer at once, and it becomes
 * available by name to this process only: fontconfig (the font lookup of Mono's System.Drawing)
 * reads it from an anonymous memory file, which goes away with the process. */
void *AddFontMemResourceEx(void *pbFont, uint32_t cbFont, void *pdv, uint32_t *pcFonts)
{
    uint32_t faces = count_faces(pbFont, cbFont);
    void *fc = dlopen("libfontconfig.so.1", RTLD_NOW | RTLD_GLOBAL);
    int (*app_font_add_file)(void *, const unsigned char *) = fc ? (int (*)(void *, const unsigned char *))dlsym(fc, "FcConfigAppFontAddFile") : NULL;
    char path[64];
    int fd;
    (void)pdv;
    if (pcFonts == NULL || faces == 0 || app_font_add_file == NULL) return NULL;
    fd = memfd_create("winapi-font", 0);
    if (fd < 0) return NULL;
    snprintf(path, sizeof(path), "/proc/self/fd/%d", fd);
    if (write(fd, pbFont, cbFont) != (ssize_t)cbFont || !app_font_add_file(NULL, (const unsigned char *)path)) {
        close(fd);
        return NULL;
    }
    *pcFonts = faces;
    return (void *)(intptr_t)(fd + 1);
}

/* ---- user32 --------------------------------------------------------------------------
 * Mono's Windows Forms has no native window handles, so there is no window here to reach:
 * a broadcast (HWND_BROADCAST, e.g. WM_FONTCHANGE) is taken and answered 0 by every window,
 * a message to a single window fails with ERROR_INVALID_WINDOW_HANDLE, and no window is
 * under any point. */

typedef struct { int x, y; } POINT;

intptr_t SendMessageTimeout(void *hWnd, int Msg, intptr_t wParam, intptr_t lParam, int fuFlags, int uTimeout, intptr_t *lpdwResult)
{
    (void)Msg; (void)wParam; (void)lParam; (void)fuFlags; (void)uTimeout;
    if ((intptr_t)hWnd != HWND_BROADCAST) { errno = ERROR_INVALID_WINDOW_HANDLE; return 0; }
    if (lpdwResult != NULL) *lpdwResult = 0;
    errno = 0;
    return 1;
}

intptr_t SendMessage(void *hWnd, int Msg, intptr_t wParam, intptr_t lParam)
{
    (void)Msg; (void)wParam; (void)lParam;
    errno = (intptr_t)hWnd == HWND_BROADCAST ? 0 : ERROR_INVALID_WINDOW_HANDLE;
    return 0;
}

void *WindowFromPoint(POINT pt)
{
    (void)pt;
    return NULL;
}
