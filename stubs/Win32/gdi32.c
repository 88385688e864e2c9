/* Stand-in for gdi32.dll under Mono on Linux: Mono's device contexts are not GDI ones, so
 * BitBlt fails (FALSE) and the caller skips what it would have copied. */
int BitBlt(void *dst, int x, int y, int w, int h, void *src, int sx, int sy, unsigned rop) { return 0; }
