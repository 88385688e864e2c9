/* Stand-in for user32.dll under Mono on Linux: only the entry points QuasaVan.Tools calls.
 * Window work is handed to Mono's own windowing (the internal class System.Windows.Forms.XplatUI)
 * through Mono's embedding API, which the mono executable exports. Nothing here throws: an
 * exception raised by Mono is caught and the call returns what Windows returns on failure. */
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>

typedef intptr_t H;
static void *sym(const char *n) { return dlsym(RTLD_DEFAULT, n); }

/* Calls a static method of a System.Windows.Forms class; returns its boxed result or NULL. */
static void *call(const char *cls, const char *name, int n, void **args, int *ok)
{
	void *(*loaded)(const char *) = sym("mono_image_loaded");
	void *(*klass)(void *, const char *, const char *) = sym("mono_class_from_name");
	void *(*method)(void *, const char *, int) = sym("mono_class_get_method_from_name");
	void *(*invoke)(void *, void *, void **, void **) = sym("mono_runtime_invoke");
	void *img, *k, *m, *exc = NULL, *r;
	if (ok) *ok = 0;
	if (!loaded || !klass || !method || !invoke) return NULL;
	if (!(img = loaded("System.Windows.Forms")) || !(k = klass(img, "System.Windows.Forms", cls))
	    || !(m = method(k, name, n))) return NULL;
	r = invoke(m, NULL, args, &exc);
	if (exc) return NULL;
	if (ok) *ok = 1;
	return r;
}
static void *unbox(void *o) { void *(*u)(void *) = sym("mono_object_unbox"); return o && u ? u(o) : NULL; }
static H callH(const char *cls, const char *name, int n, void **args) /* IntPtr or int result */
{ void *p = unbox(call(cls, name, n, args, NULL)); return p ? *(H *)p : 0; }
static int callB(const char *name, int n, void **args) /* XplatUI method returning bool */
{ void *p = unbox(call("XplatUI", name, n, args, NULL)); return p ? *(unsigned char *)p : 0; }

H PostMessage(H hWnd, int msg, H wParam, H lParam)
{ void *a[] = { &hWnd, &msg, &wParam, &lParam }; return callB("PostMessage", 4, a); }

H SendMessage(H hWnd, int msg, H wParam, H lParam)
{ void *a[] = { &hWnd, &msg, &wParam, &lParam }; return callH("XplatUI", "SendMessage", 4, a); }

/* High bit set while Shift, Ctrl or Alt is down, as Control.ModifierKeys reports it. */
int GetKeyState(int vk)
{
	int keys = (int)callH("Control", "get_ModifierKeys", 0, NULL), bit = 0;
	if (vk == 0x10 || vk == 0xA0 || vk == 0xA1) bit = 0x10000;	/* VK_SHIFT, L/R */
	if (vk == 0x11 || vk == 0xA2 || vk == 0xA3) bit = 0x20000;	/* VK_CONTROL */
	if (vk == 0x12 || vk == 0xA4 || vk == 0xA5) bit = 0x40000;	/* VK_MENU */
	return (keys & bit) ? -32768 : 0;
}

static void set_field(void *o, const char *name, int value);	/* below */

/* As on Windows, the capture moves: a Control that held it no longer has Capture, so Mono, which
 * keeps that flag itself, doesn't end this window's grab when that Control lets go of its own. */
static H captured;
H SetCapture(H hWnd)
{
	H prev = captured, zero = 0, grab = 0; int confined, area[4];
	void *a[] = { &hWnd, &zero }, *g[] = { &grab, &confined, area }, *c[] = { &grab };
	call("XplatUI", "GrabInfo", 3, g, NULL);
	if (grab && grab != hWnd)
		set_field(call("Control", "FromHandle", 1, c, NULL), "is_captured", 0);
	call("XplatUI", "GrabWindow", 2, a, NULL);
	captured = hWnd;
	return prev;
}
int ReleaseCapture(void)
{ void *a[] = { &captured }; call("XplatUI", "UngrabWindow", 1, a, NULL); captured = 0; return 1; }

static H cursor;	/* Mono's counterpart of SetCursor is the override cursor (Cursor.Current). */
H SetCursor(H hCursor)
{ H prev = cursor; void *a[] = { &hCursor }; call("XplatUI", "OverrideCursor", 1, a, NULL); cursor = hCursor; return prev; }

H SetForegroundWindow(H hWnd)
{ int ok; void *a[] = { &hWnd }; call("XplatUI", "Activate", 1, a, &ok); return ok; }

static int x11_show(H hWnd, int show);	/* below: bare NativeWindows, which Mono cannot show */

/* Returns whether the window was visible before. SW_HIDE hides; the NOACTIVATE forms don't activate. */
int ShowWindow(H hWnd, int cmd)
{
	int ok, vis = cmd != 0, act = cmd != 4 && cmd != 7 && cmd != 8, was;
	void *a[] = { &hWnd, &vis, &act };
	was = callB("IsVisible", 1, a);
	call("XplatUI", "SetVisible", 3, a, &ok);
	if (!ok && x11_show(hWnd, vis))
		SendMessage(hWnd, 0x18, vis, 0);	/* WM_SHOWWINDOW, which Windows sends and Mono doesn't */
	return was;
}

/* Client size from Mono, written as a RECT {0, 0, width, height}. */
int GetClientRect(H hWnd, int *rect)
{
	int ok, top = 0, x, y, w, h, cw = 0, ch = 0;
	void *a[] = { &hWnd, &top, &x, &y, &w, &h, &cw, &ch };
	call("XplatUI", "GetWindowPos", 8, a, &ok);
	if (!ok) return 0;
	rect[0] = rect[1] = 0; rect[2] = cw; rect[3] = ch;
	return 1;
}

/* HWND_TOPMOST/NOTOPMOST, move and size unless SWP_NOMOVE/NOSIZE, SWP_SHOWWINDOW/HIDEWINDOW. */
H SetWindowPos(H hWnd, H after, int x, int y, int cx, int cy, unsigned flags)
{
	int ok = 1, top = 0, ox, oy, w, h, cw, ch, on = after == -1;
	void *a[] = { &hWnd, &top, &ox, &oy, &w, &h, &cw, &ch }, *b[] = { &hWnd, &x, &y, &cx, &cy };
	void *t[] = { &hWnd, &on };
	if (after == -1 || after == -2) call("XplatUI", "SetTopmost", 2, t, &ok);
	if ((flags & 3) != 3) {
		call("XplatUI", "GetWindowPos", 8, a, &ok);
		if (flags & 1) cx = w, cy = h;		/* SWP_NOSIZE */
		if (flags & 2) x = ox, y = oy;		/* SWP_NOMOVE */
		if (ok) call("XplatUI", "SetWindowPos", 5, b, &ok);
	}
	if (flags & 0x40) ShowWindow(hWnd, (flags & 0x10) ? 4 : 5);	/* SWP_SHOWWINDOW, NOACTIVATE */
	if (flags & 0x80) ShowWindow(hWnd, 0);				/* SWP_HIDEWINDOW */
	return ok;
}

/* Mono sends WM_MOUSELEAVE itself, and WM_MOUSEHOVER once after the pointer enters a window:
 * TME_HOVER arms it again for the window (XplatUI.ResetMouseHover). */
struct tme { int cbSize, dwFlags; H hWnd; int dwHoverTime; };
int TrackMouseEvent(struct tme *tme)
{ void *a[] = { &tme->hWnd }; if (tme->dwFlags & 1) call("XplatUI", "ResetMouseHover", 1, a, NULL); return 1; }

/* Mono has no lookup of a window by screen point: NULL, as for a point over no window. */
H WindowFromPoint(int x, int y) { return 0; }

/* Mono validates the update region itself; the caller draws through Graphics.FromHwnd, so the
 * PAINTSTRUCT (72 bytes on 64-bit) stays empty and no device context is handed out. */
H BeginPaint(H hWnd, void *ps) { memset(ps, 0, 72); return 0; }
int EndPaint(H hWnd, void *ps) { return 1; }

/* A bare NativeWindow (PopupMenu, AlraTro) is no Control, and Mono's SetVisible throws for it.
 * Its X windows (Hwnd.whole_window, client_window) are then mapped or unmapped through libX11,
 * on a display connection of our own, and Hwnd.mapped is set so that Mono paints it. */
static int x11_show(H hWnd, int show)
{
	static void *x11, *dpy;
	void *(*field)(void *, const char *) = sym("mono_class_get_field_from_name");
	void (*get)(void *, void *, void *) = sym("mono_field_get_value");
	void *(*klass)(void *) = sym("mono_object_get_class");
	void *a[] = { &hWnd }, *o = call("Hwnd", "ObjectFromHandle", 1, a, NULL), *(*open)(const char *);
	int (*map)(void *, unsigned long);
	unsigned long whole = 0, client = 0;
	if (!o || !field || !get || !klass) return 0;
	if (!x11 && (x11 = dlopen("libX11.so.6", RTLD_LAZY)) && (open = dlsym(x11, "XOpenDisplay")))
		dpy = open(NULL);
	if (!dpy || !(map = dlsym(x11, show ? "XMapWindow" : "XUnmapWindow"))) return 0;
	get(o, field(klass(o), "whole_window"), &whole);
	get(o, field(klass(o), "client_window"), &client);
	map(dpy, client); map(dpy, whole);
	((int (*)(void *, int))dlsym(x11, "XSync"))(dpy, 0);
	set_field(o, "mapped", show);
	return 1;
}

/* Mono destroys the X windows; a bare NativeWindow that has let go of its handle is no Control,
 * so Mono leaves its Hwnd live, and it is marked zombie here as Mono marks a Control's. */
int DestroyWindow(H hWnd)
{
	int ok; void *a[] = { &hWnd }, *o = call("Hwnd", "ObjectFromHandle", 1, a, NULL);
	call("XplatUI", "DestroyWindow", 1, a, &ok);
	if (ok) set_field(o, "zombie", 1);
	return ok;
}

/* Sets a bool or int field of a Mono object (its class or a base class). */
static void set_field(void *o, const char *name, int value)
{
	void *(*field)(void *, const char *) = sym("mono_class_get_field_from_name");
	void (*set)(void *, void *, void *) = sym("mono_field_set_value");
	void *(*klass)(void *) = sym("mono_object_get_class");
	if (o && field && set && klass) set(o, field(klass(o), name), &value);
}
