/* Stand-in for the Windows DLLs user32.dll and wininet.dll when miniAlert and update run
 * under Mono on Linux (issue 4). Mono's DllImport probing finds this one shared object
 * under each name the code uses (build.sh makes them). Forms are reached by calling back
 * into Mono (embedding API, exported by the mono executable); the X server gives the idle
 * time and the top-level windows. Strings are UTF-8: Mono on Linux marshals CharSet.Ansi
 * and CharSet.Auto as UTF-8. */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <mono/jit/jit.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/debug-helpers.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/extensions/scrnsaver.h>

/* ---- calling managed code ---- */
/* A P/Invoke runs in GC-safe mode, where the GC neither waits for nor scans this code;
 * managed objects are touched only inside an unsafe region (mono-threads-api.h). */
void *mono_threads_enter_gc_unsafe_region(void **stackdata);
void mono_threads_exit_gc_unsafe_region(void *cookie, void **stackdata);
#define MANAGED(type, name, params, args) type name params { \
	void *sd, *ck = mono_threads_enter_gc_unsafe_region(&sd); \
	type r = name##_ args; \
	mono_threads_exit_gc_unsafe_region(ck, &sd); \
	return r; }

static MonoImage *swf;

static void find_swf(MonoAssembly *a, void *unused)
{
	MonoImage *img = mono_assembly_get_image(a);
	if (!strcmp(mono_image_get_name(img), "System.Windows.Forms")) swf = img;
}

static MonoClass *cls(const char *name) /* in System.Windows.Forms */
{
	if (!swf) mono_assembly_foreach((MonoFunc)find_swf, NULL);
	return swf ? mono_class_from_name(swf, "System.Windows.Forms", name) : NULL;
}

/* Calls method `name` with n arguments (or the one matching a description "Class:m(int)")
 * of klass or a base class on obj (NULL: static), virtually; NULL on an exception. */
static MonoObject *call(MonoClass *k, MonoObject *obj, const char *name, int n, void **args)
{
	MonoMethod *m;
	MonoObject *exc = NULL, *r;
	MonoMethodDesc *d = strchr(name, ':') ? mono_method_desc_new(name, 0) : NULL;
	for (m = NULL; k && !m; k = mono_class_get_parent(k)) /* inherited ones too */
		m = d ? mono_method_desc_search_in_class(d, k) : mono_class_get_method_from_name(k, name, n);
	if (d) mono_method_desc_free(d);
	if (!m) return NULL;
	if (obj) m = mono_object_get_virtual_method(obj, m);
	r = mono_runtime_invoke(m, obj, args, &exc);
	return exc ? NULL : r;
}

static int unbox_bool(MonoObject *o) { return o ? *(MonoBoolean *)mono_object_unbox(o) : 0; }

static MonoObject *control(void *h) /* Control.FromHandle */
{
	return call(cls("Control"), NULL, "FromHandle", 1, (void *[]){ &h });
}

static char *text(MonoObject *c) /* Control.Text as UTF-8, to mono_free */
{
	MonoObject *o = call(cls("Control"), c, "get_Text", 0, NULL);
	return o ? mono_string_to_utf8((MonoString *)o) : NULL;
}

/* ---- the X server ---- */
/* One connection, used by one thread at a time (parallel Xlib use from pool threads crashed). */
static pthread_mutex_t xlock = PTHREAD_MUTEX_INITIALIZER;
static Display *dpy;
static XErrorHandler old_handler;
static int ignore(Display *d, XErrorEvent *e) { return 0; } /* windows may vanish meanwhile */

static Display *xbegin(void) /* NULL: no X server */
{
	pthread_mutex_lock(&xlock);
	if (!dpy) dpy = XOpenDisplay(NULL);
	if (dpy) old_handler = XSetErrorHandler(ignore);
	else pthread_mutex_unlock(&xlock);
	return dpy;
}

static void xend(Display *d)
{
	XSync(d, False);
	XSetErrorHandler(old_handler);
	pthread_mutex_unlock(&xlock);
}

static int has_wm_state(Display *d, Window w) /* a client's top-level window */
{
	Atom type = None;
	int fmt;
	unsigned long n, left;
	unsigned char *v = NULL;
	XGetWindowProperty(d, w, XInternAtom(d, "WM_STATE", False), 0, 0, False, AnyPropertyType,
			   &type, &fmt, &n, &left, &v);
	if (v) XFree(v);
	return type != None;
}

/* ---- user32: the forms of this process ---- */
/* Shows (n != 0) or hides the control; returns whether it was visible. */
static int ShowWindow_(void *h, int n)
{
	MonoObject *c = control(h);
	MonoBoolean show = n != 0;
	int was;
	if (!c) return 0;
	was = unbox_bool(call(cls("Control"), c, "get_Visible", 0, NULL));
	call(cls("Control"), c, "set_Visible", 1, (void *[]){ &show });
	return was;
}
MANAGED(int, ShowWindow, (void *h, int n), (h, n))

static int ShowWindowAsync_(void *h, int n) { return control(h) ? (ShowWindow_(h, n), 1) : 0; }
MANAGED(int, ShowWindowAsync, (void *h, int n), (h, n))

/* Form.Activate() asks the window manager; with none (bare Xvfb) the X input focus does it. */
static int SetForegroundWindow_(void *h)
{
	MonoObject *c = control(h);
	Window w = (Window)h, root, parent, *kids;
	unsigned int n;
	Display *d;
	if (!c || !mono_object_isinst(c, cls("Form"))) return 0;
	call(cls("Form"), c, "Activate", 0, NULL);
	if ((d = xbegin())) { /* up from the form's client window to its top-level one */
		while (!has_wm_state(d, w) && XQueryTree(d, w, &root, &parent, &kids, &n)) {
			if (kids) XFree(kids);
			if (parent == root) break;
			w = parent;
		}
		XRaiseWindow(d, w);
		XSetInputFocus(d, w, RevertToParent, CurrentTime);
		xend(d);
	}
	return 1;
}
MANAGED(int, SetForegroundWindow, (void *h), (h))

int FlashWindow(void *h, int invert) { return 0; } /* "was not active": nothing to flash */

/* The next form after `after` (0: from the first) in Application.OpenForms whose Text is
 * title (NULL: any). OpenForms holds the forms shown at least once and not closed. */
static void *FindWindowEx_(void *parent, void *after, void *cname, const char *title)
{
	MonoClass *fc = cls("FormCollection");
	MonoObject *forms = call(cls("Application"), NULL, "get_OpenForms", 0, NULL), *f, *o;
	int i, n, same, past = after == NULL;
	char *t;
	if (parent || !forms) return NULL;
	o = call(fc, forms, "get_Count", 0, NULL);
	n = o ? *(int *)mono_object_unbox(o) : 0;
	for (i = 0; i < n; i++) {
		void *h;
		if (!(f = call(fc, forms, "FormCollection:get_Item(int)", 1, (void *[]){ &i })) ||
		    !unbox_bool(call(cls("Control"), f, "get_IsHandleCreated", 0, NULL)) ||
		    !(o = call(cls("Control"), f, "get_Handle", 0, NULL)))
			continue;
		h = *(void **)mono_object_unbox(o);
		if (!past) { past = h == after; continue; }
		if (!title) return h;
		if (!(t = text(f))) continue;
		same = !strcmp(t, title);
		mono_free(t);
		if (same) return h;
	}
	return NULL;
}
MANAGED(void *, FindWindowEx, (void *parent, void *after, void *cname, const char *title),
	(parent, after, cname, title))

/* ---- user32: input and the X server's top-level windows ---- */
typedef struct { uint32_t cbSize, dwTime; } LASTINPUTINFO;

/* The last input: now minus the X server's idle time, in Environment.TickCount's own clock. */
static int GetLastInputInfo_(LASTINPUTINFO *p)
{
	MonoObject *o = call(mono_class_from_name(mono_get_corlib(), "System", "Environment"),
			     NULL, "get_TickCount", 0, NULL);
	uint32_t now = o ? *(uint32_t *)mono_object_unbox(o) : 0, idle = 0;
	Display *d = xbegin();
	int ev, er;
	if (d) {
		XScreenSaverInfo *si = XScreenSaverAllocInfo();
		if (si && XScreenSaverQueryExtension(d, &ev, &er) &&
		    XScreenSaverQueryInfo(d, DefaultRootWindow(d), si))
			idle = si->idle;
		XFree(si);
		xend(d);
	}
	p->dwTime = now - idle;
	return 1;
}
MANAGED(int, GetLastInputInfo, (LASTINPUTINFO *p), (p))

/* Top-level windows: the root's children and, below window-manager frames, the client
 * windows (those with WM_STATE). */
static int collect(Display *d, Window w, int depth, Window *out, int have, int max)
{
	Window root, parent, *kids = NULL;
	unsigned int i, n = 0;
	if (depth > 3 || !XQueryTree(d, w, &root, &parent, &kids, &n)) return have;
	for (i = 0; i < n && have < max; i++) {
		int client = depth > 0 && has_wm_state(d, kids[i]);
		if (depth == 0 || client) out[have++] = kids[i];
		if (!client) have = collect(d, kids[i], depth + 1, out, have, max);
	}
	if (kids) XFree(kids);
	return have;
}

/* Calls cb for each top-level window until it returns 0 (then returns 0, as Windows does). */
int EnumWindows(int (*cb)(int hwnd, int lparam), int lparam)
{
	Window w[1024];
	int i, n = 0;
	Display *d = xbegin();
	if (d) {
		n = collect(d, DefaultRootWindow(d), 0, w, 0, 1024);
		xend(d);
	}
	for (i = 0; i < n; i++)
		if (!cb((int)w[i], lparam)) return 0;
	return 1;
}

/* The title (a form's Text, else the X window's _NET_WM_NAME or WM_NAME) as UTF-8, cut to
 * max-1 bytes on a character boundary; returns the characters copied. */
static int GetWindowText_(int hwnd, char *buf, int max)
{
	MonoObject *c = control((void *)(intptr_t)hwnd);
	char *t = NULL;
	Display *d = NULL;
	Atom type;
	int fmt, len, chars = 0, i;
	unsigned long n = 0, left;
	unsigned char *v = NULL;
	if (max <= 0) return 0;
	if (c && (t = text(c))) n = strlen(t);
	else if (!c && (d = xbegin())) {
		if (XGetWindowProperty(d, hwnd, XInternAtom(d, "_NET_WM_NAME", False), 0, 65536, False,
				       XInternAtom(d, "UTF8_STRING", False), &type, &fmt, &n, &left, &v) != Success || !v) {
			if (v) XFree(v);
			v = NULL;
			XGetWindowProperty(d, hwnd, XA_WM_NAME, 0, 65536, False, AnyPropertyType,
					   &type, &fmt, &n, &left, &v);
		}
		if (v && fmt == 8) t = (char *)v;
		else n = 0;
	}
	len = n < (unsigned long)max - 1 ? (int)n : max - 1;
	while (len > 0 && len < (int)n && (t[len] & 0xC0) == 0x80) len--;
	if (len) memcpy(buf, t, len);
	buf[len] = 0;
	if (v) XFree(v);
	else if (t) mono_free(t);
	if (d) xend(d);
	for (i = 0; i < len; i++) chars += (buf[i] & 0xC0) != 0x80;
	return chars;
}
MANAGED(int, GetWindowText, (int hwnd, char *buf, int max), (hwnd, buf, max))

/* ---- wininet ---- */
int InternetSetCookie(const char *url, const char *name, const char *data) { return 1; } /* no IE cookie store */
