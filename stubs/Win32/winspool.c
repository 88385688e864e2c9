/* Stand-in for winspool.drv under Mono on Linux: the default printer is CUPS's default destination
 * (cupsGetDefault from libcups.so.2, loaded when first asked), copied as Windows copies it: *size
 * counts characters with the ending NUL; too small a buffer gives FALSE and the size needed. With
 * no CUPS default or no libcups: FALSE and an empty name, and the caller falls back to its own answer. */
#include <dlfcn.h>
#include <string.h>

int GetDefaultPrinter(char *name, int *size)
{
	static void *cups;
	const char *(*get)(void) = NULL, *dflt = NULL;
	int need;
	if (!cups) cups = dlopen("libcups.so.2", RTLD_LAZY);
	if (cups && (get = (const char *(*)(void))dlsym(cups, "cupsGetDefault"))) dflt = get();
	if (!dflt || !*dflt) { if (name && size && *size > 0) name[0] = 0; return 0; }
	if (!size) return 0;
	need = (int)strlen(dflt) + 1;
	if (!name || *size < need) { *size = need; return 0; }
	memcpy(name, dflt, need);
	*size = need;
	return 1;
}
