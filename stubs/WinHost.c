/*
 * WinHost.c: a plain stand-in, for Linux, for the host that WtOPCSvr runs in (Windows, MFC, the COM runtime and the
 * C runtime) and for the OPC client that it serves. It holds only the entry points that the project's code calls. All
 * native memory comes from one arena below 2 GB, and objects have 32-bit layouts (every pointer field a 4-byte slot).
 * It is not Windows: windows are message queues, the registry lives in memory, and a client sink writes each callback
 * as one line of text and is freed at its last Release.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/mman.h>
#include <time.h>
#include <unistd.h>

typedef uint32_t slot;
#define PTR(v) ((void *)(uintptr_t)(slot)(v))
#define SLOT(p) ((slot)(uintptr_t)(p))
#define FIELD(obj, n) (((slot *)(obj))[n])

/* Memory: one arena mapped below 2 GB, size classes of powers of two, each block behind a 16-byte header. */
#define ARENA_BASE ((void *)0x10000000)
#define ARENA_SIZE ((size_t)1 << 30)
static char *arena, *arena_top;
static void *free_lists[32];
static pthread_mutex_t arena_lock = PTHREAD_MUTEX_INITIALIZER;

__attribute__((constructor)) static void map_arena(void)
{
	arena = mmap(ARENA_BASE, ARENA_SIZE, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE | MAP_NORESERVE, -1, 0);
	if (arena == MAP_FAILED) {
		perror("WinHost: cannot map the arena below 2 GB");
		abort();
	}
	arena_top = arena;
}

static void *arena_alloc(size_t size)
{
	int cls = 4;
	while (((size_t)1 << cls) < size + 16)
		cls++;
	pthread_mutex_lock(&arena_lock);
	char *block = free_lists[cls];
	if (block)
		free_lists[cls] = *(void **)(block + 8);
	else if (arena_top + ((size_t)1 << cls) <= arena + ARENA_SIZE) {
		block = arena_top;
		arena_top += (size_t)1 << cls;
	}
	pthread_mutex_unlock(&arena_lock);
	if (!block)
		return NULL;
	memset(block, 0, (size_t)1 << cls);
	*(int *)block = cls;
	return block + 16;
}

static void arena_free(void *p)
{
	if (!p)
		return;
	char *block = (char *)p - 16;
	pthread_mutex_lock(&arena_lock);
	*(void **)(block + 8) = free_lists[*(int *)block];
	free_lists[*(int *)block] = block;
	pthread_mutex_unlock(&arena_lock);
}

static char *arena_strdup(const char *s)
{
	char *copy = arena_alloc(strlen(s) + 1);
	strcpy(copy, s);
	return copy;
}

void *AllocateMemory(uint32_t size) { return arena_alloc(size); }
void delete(void *p) { arena_free(p); }
void *CoTaskMemAlloc(uint32_t size) { return arena_alloc(size); }
int AfxIsValidAddress(void *p, uint32_t size, int writable) { return p != NULL; }

/* MFC objects: CString is one slot; CObArray is {vtbl, pData, nSize, nMaxSize, nGrowBy}. */
static const char *cstring_text(void *s) { return FIELD(s, 0) ? PTR(FIELD(s, 0)) : ""; }

void *CreateString(void *s)
{
	FIELD(s, 0) = SLOT(arena_strdup(""));
	return s;
}

void *AssignFromAnsiString(void *s, const char *text)
{
	char *copy = arena_strdup(text ? text : "");
	arena_free(PTR(FIELD(s, 0)));
	FIELD(s, 0) = SLOT(copy);
	return s;
}

void DestroyString(void *s)
{
	arena_free(PTR(FIELD(s, 0)));
	FIELD(s, 0) = 0;
}

const char *GetCharBuffer(void *s) { return cstring_text(s); }
int CompareStrings(void *s, const char *text) { return strcmp(cstring_text(s), text); }
int CompareStringsNoCase(void *s, const char *text) { return strcasecmp(cstring_text(s), text); }

void *CreateObjectArray(void *a)
{
	memset(a, 0, 20);
	return a;
}

void FreeObjectArray(void *a)
{
	arena_free(PTR(FIELD(a, 1)));
	memset(a, 0, 20);
}

void InsertObjectAt(void *a, int index, void *element)
{
	int count = (int)FIELD(a, 2);
	if (count + 1 > (int)FIELD(a, 3)) {
		int capacity = count < 8 ? 16 : count * 2;
		slot *data = arena_alloc((size_t)capacity * 4);
		if (count)
			memcpy(data, PTR(FIELD(a, 1)), (size_t)count * 4);
		arena_free(PTR(FIELD(a, 1)));
		FIELD(a, 1) = SLOT(data);
		FIELD(a, 3) = (slot)capacity;
	}
	slot *data = PTR(FIELD(a, 1));
	memmove(data + index + 1, data + index, (size_t)(count - index) * 4);
	data[index] = SLOT(element);
	FIELD(a, 2) = (slot)(count + 1);
}

void RemoveObjectRange(void *a, int index, int count)
{
	int size = (int)FIELD(a, 2);
	if (count < 0 || index + count > size)
		count = size - index;
	slot *data = PTR(FIELD(a, 1));
	memmove(data + index, data + index + count, (size_t)(size - index - count) * 4);
	FIELD(a, 2) = (slot)(size - count);
}

void *ConstructApp(void *app, const char *name)
{
	memset(app, 0, 164);
	FIELD(app, 1) = SLOT(name);
	return app;
}

/* Critical sections: slot 0 points to a recursive mutex in the arena. */
void InitializeCriticalSection(void *cs)
{
	pthread_mutexattr_t attr;
	pthread_mutex_t *mutex = arena_alloc(sizeof *mutex);
	pthread_mutexattr_init(&attr);
	pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
	pthread_mutex_init(mutex, &attr);
	memset(cs, 0, 24);
	FIELD(cs, 0) = SLOT(mutex);
}

void EnterCriticalSection(void *cs) { pthread_mutex_lock(PTR(FIELD(cs, 0))); }
void LeaveCriticalSection(void *cs) { pthread_mutex_unlock(PTR(FIELD(cs, 0))); }
int TryEnterCriticalSection(void *cs) { return pthread_mutex_trylock(PTR(FIELD(cs, 0))) == 0; }

void DeleteCriticalSection(void *cs)
{
	pthread_mutex_destroy(PTR(FIELD(cs, 0)));
	arena_free(PTR(FIELD(cs, 0)));
	FIELD(cs, 0) = 0;
}

/* A pointer that the project reads from a 4-byte slot as 8 bytes carries the next slot in its high half: as a 32-bit
   host would, these take the low half, since every object lives in the arena. */
int InterlockedIncrement(int *p) { return __atomic_add_fetch((int *)PTR((uintptr_t)p), 1, __ATOMIC_SEQ_CST); }
int InterlockedDecrement(int *p) { return __atomic_sub_fetch((int *)PTR((uintptr_t)p), 1, __ATOMIC_SEQ_CST); }

/* OLE automation: a BSTR is 16-bit chars after a 4-byte byte length; VARIANT is 16 bytes, vt at 0, value at 8. */
uint16_t *SysAllocStringByteLen(const char *text, uint32_t length)
{
	char *block = arena_alloc(length + 6);
	*(uint32_t *)block = length;
	if (text)
		memcpy(block + 4, text, length);
	return (uint16_t *)(block + 4);
}

uint32_t SysStringByteLen(uint16_t *bstr) { return bstr ? *(uint32_t *)((char *)bstr - 4) : 0; }

void VariantInit(void *v) { memset(v, 0, 16); }

int VariantClear(void *v)
{
	if (*(uint16_t *)v == 8)
		arena_free((char *)PTR(FIELD(v, 2)) - 4);
	memset(v, 0, 16);
	return 0;
}

int VariantCopy(void *dst, void *src)
{
	char copy[16];
	memcpy(copy, src, 16);
	if (*(uint16_t *)copy == 8 && FIELD(copy, 2))
		FIELD(copy, 2) = SLOT(SysAllocStringByteLen(PTR(FIELD(copy, 2)), SysStringByteLen(PTR(FIELD(copy, 2)))));
	VariantClear(dst);
	memcpy(dst, copy, 16);
	return 0;
}

/* Time: FILETIME counts 100 ns since 1601; an OLE date counts days since 1899-12-30. */
int CoFileTimeNow(uint64_t *ft)
{
	struct timespec now;
	clock_gettime(CLOCK_REALTIME, &now);
	*ft = (uint64_t)now.tv_sec * 10000000u + (uint64_t)now.tv_nsec / 100u + 116444736000000000ull;
	return 0;
}

int SystemTimeToVariantTime(uint16_t *st, double *date)
{
	struct tm t = { .tm_year = st[0] - 1900, .tm_mon = st[1] - 1, .tm_mday = st[3], .tm_hour = st[4], .tm_min = st[5], .tm_sec = st[6] };
	*date = (double)timegm(&t) / 86400.0 + 25569.0 + st[7] / 86400000.0;
	return 1;
}

/* COM: counts, the recorded security arguments and the class objects. */
static int com_initialised;
static uint32_t security_authn_level, security_imp_level;
static struct {
	unsigned char clsid[16];
	void *object;
	uint32_t cookie;
} class_objects[16];
static uint32_t next_cookie = 1;
static pthread_mutex_t com_lock = PTHREAD_MUTEX_INITIALIZER;

int CoInitializeEx(void *reserved, uint32_t model) { return __atomic_add_fetch(&com_initialised, 1, __ATOMIC_SEQ_CST) > 1; }
void CoUninitialize(void) { __atomic_sub_fetch(&com_initialised, 1, __ATOMIC_SEQ_CST); }

int CoInitializeSecurity(void *sd, int count, void *services, void *reserved, uint32_t authn, uint32_t imp, void *list, uint32_t caps, void *reserved3)
{
	security_authn_level = authn;
	security_imp_level = imp;
	return 0;
}

int CoRegisterClassObject(void *clsid, void *object, uint32_t context, uint32_t flags, uint32_t *cookie)
{
	pthread_mutex_lock(&com_lock);
	for (int i = 0; i < 16; i++)
		if (!class_objects[i].object) {
			memcpy(class_objects[i].clsid, clsid, 16);
			class_objects[i].object = object;
			*cookie = class_objects[i].cookie = next_cookie++;
			pthread_mutex_unlock(&com_lock);
			return 0;
		}
	pthread_mutex_unlock(&com_lock);
	return (int)0x8007000E;
}

int CoRevokeClassObject(uint32_t cookie)
{
	int hr = (int)0x80040111;
	pthread_mutex_lock(&com_lock);
	for (int i = 0; i < 16; i++)
		if (class_objects[i].object && class_objects[i].cookie == cookie) {
			class_objects[i].object = NULL;
			hr = 0;
		}
	pthread_mutex_unlock(&com_lock);
	return hr;
}

int CoGetClassObject(void *clsid, uint32_t context, void *reserved, void *riid, void **object)
{
	int hr = (int)0x80040154;
	*object = NULL;
	pthread_mutex_lock(&com_lock);
	for (int i = 0; i < 16; i++)
		if (class_objects[i].object && memcmp(class_objects[i].clsid, clsid, 16) == 0) {
			*object = class_objects[i].object;
			hr = 0;
		}
	pthread_mutex_unlock(&com_lock);
	return hr;
}

/* Windows: each window is a message queue; timers come due in GetMessageA; events pulse. */
typedef struct {
	slot hwnd, message, wParam, lParam, time, x, y;
} msg32;

typedef struct {
	pthread_mutex_t lock;
	pthread_cond_t posted;
	msg32 queue[64];
	int head, count;
	struct {
		uint32_t id, ms;
		struct timespec due;
	} timers[4];
} window;

static void add_ms(struct timespec *t, uint32_t ms)
{
	t->tv_sec += ms / 1000;
	t->tv_nsec += (long)(ms % 1000) * 1000000L;
	if (t->tv_nsec >= 1000000000L) {
		t->tv_sec++;
		t->tv_nsec -= 1000000000L;
	}
}

static int before(const struct timespec *a, const struct timespec *b)
{
	return a->tv_sec < b->tv_sec || (a->tv_sec == b->tv_sec && a->tv_nsec < b->tv_nsec);
}

static __thread window *thread_window;

void *CreateWindowExA(uint32_t exStyle, const char *cls, const char *name, uint32_t style, int x, int y, int w, int h, void *parent, void *menu, void *instance, void *param)
{
	window *win = arena_alloc(sizeof *win);
	pthread_condattr_t attr;
	pthread_condattr_init(&attr);
	pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
	pthread_mutex_init(&win->lock, NULL);
	pthread_cond_init(&win->posted, &attr);
	thread_window = win;
	return win;
}

int PostMessageA(window *win, uint32_t message, uint32_t wParam, int lParam)
{
	if (!win)
		return 0;
	pthread_mutex_lock(&win->lock);
	int ok = win->count < 64;
	if (ok) {
		msg32 *m = &win->queue[(win->head + win->count++) % 64];
		*m = (msg32){ SLOT(win), message, wParam, (slot)lParam, 0, 0, 0 };
		pthread_cond_signal(&win->posted);
	}
	pthread_mutex_unlock(&win->lock);
	return ok;
}

uint32_t SetTimer(window *win, uint32_t id, uint32_t ms, void *proc)
{
	pthread_mutex_lock(&win->lock);
	for (int i = 0; i < 4; i++)
		if (win->timers[i].id == id || win->timers[i].id == 0) {
			win->timers[i].id = id;
			win->timers[i].ms = ms ? ms : 1;
			clock_gettime(CLOCK_MONOTONIC, &win->timers[i].due);
			add_ms(&win->timers[i].due, win->timers[i].ms);
			break;
		}
	pthread_cond_signal(&win->posted);
	pthread_mutex_unlock(&win->lock);
	return id;
}

int KillTimer(window *win, uint32_t id)
{
	pthread_mutex_lock(&win->lock);
	for (int i = 0; i < 4; i++)
		if (win->timers[i].id == id)
			win->timers[i].id = 0;
	pthread_mutex_unlock(&win->lock);
	return 1;
}

int GetMessageA(msg32 *msg, window *win, uint32_t min, uint32_t max)
{
	if (!win)
		win = thread_window;
	if (!win)
		return -1;
	pthread_mutex_lock(&win->lock);
	for (;;) {
		if (win->count) {
			*msg = win->queue[win->head];
			win->head = (win->head + 1) % 64;
			win->count--;
			break;
		}
		struct timespec now, *next = NULL;
		clock_gettime(CLOCK_MONOTONIC, &now);
		int due = -1;
		for (int i = 0; i < 4; i++)
			if (win->timers[i].id && (!next || before(&win->timers[i].due, next))) {
				next = &win->timers[i].due;
				due = i;
			}
		if (next && !before(&now, next)) {
			*msg = (msg32){ SLOT(win), 0x113, win->timers[due].id, 0, 0, 0, 0 };
			win->timers[due].due = now;
			add_ms(&win->timers[due].due, win->timers[due].ms);
			break;
		}
		if (next)
			pthread_cond_timedwait(&win->posted, &win->lock, next);
		else
			pthread_cond_wait(&win->posted, &win->lock);
	}
	pthread_mutex_unlock(&win->lock);
	return msg->message != 0x12;
}

typedef struct {
	pthread_mutex_t lock;
	pthread_cond_t changed;
	int manual, signaled;
	unsigned pulses;
} event;

void *CreateEventA(void *sa, int manualReset, int initialState, const char *name)
{
	event *e = arena_alloc(sizeof *e);
	pthread_condattr_t attr;
	pthread_condattr_init(&attr);
	pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
	pthread_mutex_init(&e->lock, NULL);
	pthread_cond_init(&e->changed, &attr);
	e->manual = manualReset;
	e->signaled = initialState;
	return e;
}

int PulseEvent(event *e)
{
	pthread_mutex_lock(&e->lock);
	e->pulses++;
	e->signaled = 0;
	pthread_cond_broadcast(&e->changed);
	pthread_mutex_unlock(&e->lock);
	return 1;
}

uint32_t WaitForSingleObject(event *e, uint32_t ms)
{
	struct timespec until;
	clock_gettime(CLOCK_MONOTONIC, &until);
	add_ms(&until, ms);
	pthread_mutex_lock(&e->lock);
	unsigned pulses = e->pulses;
	int timed_out = 0;
	while (!e->signaled && e->pulses == pulses && !timed_out)
		timed_out = ms == 0xFFFFFFFFu ? pthread_cond_wait(&e->changed, &e->lock) != 0 : pthread_cond_timedwait(&e->changed, &e->lock, &until) != 0;
	int woken = e->signaled || e->pulses != pulses;
	if (e->signaled && !e->manual)
		e->signaled = 0;
	pthread_mutex_unlock(&e->lock);
	return woken ? 0 : 258;
}

void Sleep(uint32_t ms) { usleep((useconds_t)ms * 1000); }
int _ismbcdigit(uint32_t c) { return c >= '0' && c <= '9'; }

/* Registry: keys and values in memory; each value written is appended to $WINHOST_REGISTRY as key\name=value. */
typedef struct {
	char path[512];
} hkey;

static struct {
	char path[512], name[128], value[512];
} reg_values[256];
static char reg_keys[256][512];
static pthread_mutex_t reg_lock = PTHREAD_MUTEX_INITIALIZER;

static int key_path(void *parent, const char *sub, char *path)
{
	static const char *roots[] = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" };
	uint32_t root = (uint32_t)(uintptr_t)parent;
	const char *base = root >= 0x80000000u && root <= 0x80000003u ? roots[root - 0x80000000u] : parent && (char *)parent >= arena ? ((hkey *)parent)->path : NULL;
	if (!base)
		return 0;
	snprintf(path, 512, sub && *sub ? "%s\\%s" : "%s", base, sub);
	return 1;
}

static int find_key(const char *path)
{
	for (int i = 0; i < 256; i++)
		if (strcasecmp(reg_keys[i], path) == 0)
			return i;
	return -1;
}

int RegCreateKeyExA(void *parent, const char *sub, uint32_t reserved, const char *cls, uint32_t options, uint32_t sam, void *sa, void **result, uint32_t *disposition)
{
	hkey *key = arena_alloc(sizeof *key);
	if (!key_path(parent, sub, key->path)) {
		arena_free(key);
		return 6;
	}
	pthread_mutex_lock(&reg_lock);
	int found = find_key(key->path), slot_index = found < 0 ? find_key("") : found;
	if (found < 0 && slot_index >= 0)
		strcpy(reg_keys[slot_index], key->path);
	pthread_mutex_unlock(&reg_lock);
	if (slot_index < 0) {
		arena_free(key);
		return 1450;
	}
	if (disposition)
		*disposition = found < 0 ? 1 : 2;
	*result = key;
	return 0;
}

int RegSetValueExA(hkey *key, const char *name, uint32_t reserved, uint32_t type, const unsigned char *data, uint32_t size)
{
	char value[512];
	if (type == 4)
		snprintf(value, sizeof value, "%u", *(const uint32_t *)data);
	else
		snprintf(value, sizeof value, "%.*s", (int)strnlen((const char *)data, size), (const char *)data);
	pthread_mutex_lock(&reg_lock);
	int free_index = -1;
	for (int i = 0; i < 256; i++) {
		if (strcasecmp(reg_values[i].path, key->path) == 0 && strcasecmp(reg_values[i].name, name ? name : "") == 0) {
			free_index = i;
			break;
		}
		if (free_index < 0 && !reg_values[i].path[0])
			free_index = i;
	}
	if (free_index >= 0) {
		snprintf(reg_values[free_index].path, 512, "%s", key->path);
		snprintf(reg_values[free_index].name, 128, "%s", name ? name : "");
		snprintf(reg_values[free_index].value, 512, "%s", value);
		const char *file = getenv("WINHOST_REGISTRY");
		FILE *out = file ? fopen(file, "a") : NULL;
		if (out) {
			fprintf(out, "%s\\%s=%s\n", key->path, name ? name : "", value);
			fclose(out);
		}
	}
	pthread_mutex_unlock(&reg_lock);
	return free_index >= 0 ? 0 : 1450;
}

int RegCloseKey(hkey *key)
{
	if ((char *)key >= arena)
		arena_free(key);
	return 0;
}

/* The OPC client: a sink in the arena that records each callback as one line of text. */
typedef struct {
	pthread_mutex_t lock;
	char *log;
	size_t length, capacity;
	int references;
} sink;

static void sink_write(sink *s, const char *format, ...)
{
	char line[1024];
	va_list args;
	va_start(args, format);
	int n = vsnprintf(line, sizeof line, format, args);
	va_end(args);
	if (n >= (int)sizeof line)
		n = sizeof line - 1;
	if (s->length + (size_t)n + 1 > s->capacity) {
		size_t capacity = (s->capacity + (size_t)n + 1) * 2;
		char *grown = arena_alloc(capacity);
		memcpy(grown, s->log, s->length);
		arena_free(s->log);
		s->log = grown;
		s->capacity = capacity;
	}
	memcpy(s->log + s->length, line, (size_t)n + 1);
	s->length += (size_t)n;
}

static const char *narrow(const uint16_t *wide, char *out, size_t size)
{
	size_t i = 0;
	for (; wide && wide[i] && i + 1 < size; i++)
		out[i] = wide[i] < 128 ? (char)wide[i] : '?';
	out[i] = 0;
	return out;
}

static void sink_value(sink *s, const void *v)
{
	const char *value = (const char *)v + 8;
	char text[256];
	switch (*(const uint16_t *)v) {
	case 2: sink_write(s, "%d", *(const int16_t *)value); break;
	case 3: sink_write(s, "%d", *(const int32_t *)value); break;
	case 4: sink_write(s, "%g", *(const float *)value); break;
	case 5: sink_write(s, "%g", *(const double *)value); break;
	case 8: sink_write(s, "%s", narrow(PTR(*(const slot *)value), text, sizeof text)); break;
	case 11: sink_write(s, "%s", *(const int16_t *)value ? "true" : "false"); break;
	case 17: sink_write(s, "%u", *(const uint8_t *)value); break;
	case 18: sink_write(s, "%u", *(const uint16_t *)value); break;
	case 19: sink_write(s, "%u", *(const uint32_t *)value); break;
	default: sink_write(s, "vt%u", *(const uint16_t *)v); break;
	}
}

sink *CreateOpcClientSink(void)
{
	sink *s = arena_alloc(sizeof *s);
	pthread_mutex_init(&s->lock, NULL);
	s->log = arena_strdup("");
	s->references = 1;
	return s;
}

uint32_t AddRef(sink *s) { return (uint32_t)__atomic_add_fetch(&s->references, 1, __ATOMIC_SEQ_CST); }

uint32_t Release(sink *s)
{
	int left = __atomic_sub_fetch(&s->references, 1, __ATOMIC_SEQ_CST);
	if (left == 0) {
		pthread_mutex_destroy(&s->lock);
		arena_free(s->log);
		arena_free(s);
	}
	return (uint32_t)left;
}

const char *GetOpcClientSinkLog(sink *s)
{
	pthread_mutex_lock(&s->lock);
	char *copy = arena_strdup(s->log);
	pthread_mutex_unlock(&s->lock);
	return copy;
}

int OnDataChange(sink *s, uint32_t transid, uint32_t group, int masterQuality, int masterError, uint32_t count, uint32_t *clientItems, char *values, uint16_t *qualities, uint64_t *stamps, int *errors)
{
	pthread_mutex_lock(&s->lock);
	sink_write(s, "OnDataChange;%u;%u", group, count);
	for (uint32_t i = 0; i < count; i++) {
		sink_write(s, ";%u,", clientItems[i]);
		sink_value(s, values + 16 * i);
		sink_write(s, ",%u", qualities[i]);
	}
	sink_write(s, "\n");
	pthread_mutex_unlock(&s->lock);
	return 0;
}

int OnEvent(sink *s, uint32_t subscription, int refresh, int lastRefresh, uint32_t count, char *events)
{
	char source[256], message[256];
	pthread_mutex_lock(&s->lock);
	sink_write(s, "OnEvent;%u;%u;%d,%d", subscription, count, refresh, lastRefresh);
	for (uint32_t i = 0; i < count; i++) {
		char *e = events + 72 * i;
		sink_write(s, ";%s,%s,%u", narrow(PTR(FIELD(e, 1)), source, sizeof source), narrow(PTR(FIELD(e, 4)), message, sizeof message), FIELD(e, 7));
	}
	sink_write(s, "\n");
	pthread_mutex_unlock(&s->lock);
	return 0;
}

int ShutdownRequest(sink *s, uint16_t *reason)
{
	char text[256];
	pthread_mutex_lock(&s->lock);
	sink_write(s, "ShutdownRequest;%s\n", narrow(reason, text, sizeof text));
	pthread_mutex_unlock(&s->lock);
	return 0;
}

int GetStringLength(const char *s) { return (int)strlen(s); }

void *AssignFromWideString(void *s, const uint16_t *text)
{
	size_t length = 0;
	while (text && text[length])
		length++;
	char *copy = arena_alloc(length + 1);
	for (size_t i = 0; i < length; i++)
		copy[i] = text[i] < 256 ? (char)text[i] : '?';
	arena_free(PTR(FIELD(s, 0)));
	FIELD(s, 0) = SLOT(copy);
	return s;
}
