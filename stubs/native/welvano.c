/* Stand-in for the game's native plugin, which is not here. Each function writes one line with its
 * name and its arguments as it received them, to the file named by the environment variable
 * WELVANO_NATIVE_LOG when that is set, else to standard output. SFfunc and LTfunc accept every call. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>

static void out(const char *format, ...)
{
	const char *path = getenv("WELVANO_NATIVE_LOG");
	FILE *f = path ? fopen(path, "a") : stdout;
	va_list args;
	if (!f) return;
	va_start(args, format);
	vfprintf(f, format, args);
	va_end(args);
	fputc('\n', f);
	if (f == stdout) fflush(f); else fclose(f);
}

void Sfunc(int a, int b, int c, int d, int e, const char *s) { out("Sfunc %d %d %d %d %d %s", a, b, c, d, e, s); }
void SendPluginEvent(int a) { out("SendPluginEvent %d", a); }
void Nfunc(void) { out("Nfunc"); }
void Bfunc(void) { out("Bfunc"); }
void Efunc(void) { out("Efunc"); }
void Dfunc(const char *s) { out("Dfunc %s", s); }
void Ifunc(const char *s) { out("Ifunc %s", s); }
void STfunc(long long t) { out("STfunc %lld", t); }
int SFfunc(const char *s) { out("SFfunc %s", s); return 1; }
int LTfunc(int a) { out("LTfunc %d", a); return 1; }
