/* Stand-in for shell32.dll under Mono on Linux: there is no Windows shell, so each call the
 * library makes fails as Windows does (E_FAIL, NULL, an empty SHFILEINFO) and the caller's own
 * fallback runs. */
#include <stdint.h>
#include <string.h>
#define E_FAIL ((int)0x80004005)

intptr_t SHGetFileInfo(void *pathOrIdl, int attrs, void *info, unsigned size, unsigned flags)
{ if (info) memset(info, 0, size); return 0; }
int SHGetDesktopFolder(void **folder) { *folder = NULL; return E_FAIL; }
int SHGetSpecialFolderLocation(intptr_t hwnd, int folder, void **idl) { *idl = NULL; return E_FAIL; }
int SHGetMalloc(void **malloc) { *malloc = NULL; return E_FAIL; }
