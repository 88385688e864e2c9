/* Stand-in for winspool.drv under Mono on Linux: no default printer is known (FALSE, empty name);
 * the caller falls back to its own answer. */
int GetDefaultPrinter(char *name, int *size) { if (name && size && *size > 0) name[0] = 0; return 0; }
