/*
 * Stand-in for the ActProgType COM control and the PLC behind it, for Mono on Linux.
 * It is not the control: it is built as libole32.so, where Mono looks for CoCreateInstance, and it
 * plays a small PLC of its own in the process's memory so that the interop library can run here.
 * Its device kinds, status codes and CPU identity are the stand-in's own.
 *
 * Build: gcc -shared -fPIC -pthread -o libole32.so ActProgType.c
 */
#include <errno.h>
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

typedef int32_t HRESULT;
typedef uint16_t *BSTR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { uint16_t vt, r1, r2, r3; union { int32_t l; BSTR s; int64_t pad[2]; } v; } VARIANT;

#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)
#define CONNECT_E_CANNOTCONNECT ((HRESULT)0x80040202)
#define VT_I4 3
#define VT_BSTR 8

/* The stand-in's status codes, passed out through each method's retval. */
enum {
    ERR_NOT_OPEN = 0x7001,      /* the line is closed */
    ERR_ALREADY_OPEN = 0x7002,  /* Open on an open line */
    ERR_NOT_CONNECTED = 0x7003, /* Disconnect without Connect */
    ERR_DEVICE = 0x7004,        /* unknown device name */
    ERR_SIZE = 0x7005,          /* size, count or address out of range */
    ERR_ARG = 0x7006,           /* operation, clock field or monitor cycle out of range */
    ERR_ENTRY = 0x7007,         /* a status registration already stands, or none does */
};

#define CPU_NAME "STANDIN-CPU"
#define CPU_CODE 0x7A01
#define BUFFER_WORDS 4096
#define MAX_ENTRY 20

static const GUID CLSID_ActProgType = {0x78703D55, 0x4042, 0x4046, {0x84, 0x5D, 0x7B, 0xBE, 0x83, 0xFB, 0x2F, 0x44}};
static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IDispatch = {0x00020400, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IActProgType = {0xC63A7DDA, 0x64FD, 0x4B97, {0xB1, 0x67, 0xD3, 0x1C, 0x3C, 0xC0, 0x4E, 0x3E}};
static const GUID IID_IConnectionPointContainer = {0xB196B284, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_IConnectionPoint = {0xB196B286, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID EVENT_IIDS[2] = {
    {0x1DA9A278, 0x2C46, 0x4EDE, {0x8D, 0x65, 0x7D, 0x3B, 0xC9, 0x59, 0x28, 0x16}}, /* _IActProgTypeEvents */
    {0x8CA3FFF9, 0xD42E, 0x4782, {0x8F, 0x74, 0x6A, 0xEA, 0xE7, 0xF3, 0x53, 0xEC}}, /* _IActMLProgTypeEvents */
};

/* ---- The PLC: devices, module buffers, clock and run state, shared by every control ---- */

typedef struct { const char *letters; int type, radix, count; int32_t *mem; } Kind;
static int32_t dev_x[0x800], dev_y[0x800], dev_m[8192], dev_sm[2048], dev_d[12288], dev_sd[2048], dev_r[32768];
static const Kind kinds[] = {
    {"X", 1, 16, 0x800, dev_x}, {"Y", 2, 16, 0x800, dev_y}, {"M", 3, 10, 8192, dev_m},
    {"SM", 4, 10, 2048, dev_sm}, {"D", 5, 10, 12288, dev_d}, {"SD", 6, 10, 2048, dev_sd},
    {"R", 7, 10, 32768, dev_r},
};

typedef struct Module { int32_t start_io; int16_t words[BUFFER_WORDS]; struct Module *next; } Module;
static Module *modules;
static time_t clock_offset;
static int cpu_status;
static unsigned next_cookie = 1;
static pthread_mutex_t plc_lock = PTHREAD_MUTEX_INITIALIZER;

/* The name's kind (longest letters that fit) and number, or NULL when no kind has it. */
static const Kind *parse_device(const char *name, int *number)
{
    const Kind *best = NULL;
    for (size_t k = 0; k < sizeof kinds / sizeof kinds[0]; k++) {
        size_t n = strlen(kinds[k].letters);
        const char *digits = name + n;
        size_t len = strspn(digits, kinds[k].radix == 16 ? "0123456789ABCDEFabcdef" : "0123456789");
        if (strncasecmp(name, kinds[k].letters, n) || len == 0 || len > 6 || digits[len])
            continue;
        int value = (int)strtol(digits, NULL, kinds[k].radix);
        if (value < kinds[k].count && (!best || n > strlen(best->letters))) {
            best = &kinds[k];
            *number = value;
        }
    }
    return best;
}

/* Resolves size device cells: from the named device on (block), or one per line of text (random).
   text is split in place, and names[i] gets each line when names is given. NULL sets *code. */
static int32_t **resolve(char *text, int size, int random, char **names, int *code)
{
    int number, i = 0;
    const Kind *kind;
    char *save, *name;
    if (size < 1) {
        *code = ERR_SIZE;
        return NULL;
    }
    int32_t **cells = malloc(sizeof *cells * size);
    *code = 0;
    if (!random) {
        if (!(kind = parse_device(text, &number)))
            *code = ERR_DEVICE;
        else if ((long long)number + size > kind->count)
            *code = ERR_SIZE;
        for (; !*code && i < size; i++)
            cells[i] = kind->mem + number + i;
    } else {
        for (name = strtok_r(text, "\n", &save); name && !*code; name = strtok_r(NULL, "\n", &save), i++) {
            if (i == size)
                *code = ERR_SIZE;
            else if (!(kind = parse_device(name, &number)))
                *code = ERR_DEVICE;
            else {
                cells[i] = kind->mem + number;
                if (names)
                    names[i] = name;
            }
        }
        if (!*code && i != size)
            *code = ERR_SIZE;
    }
    if (*code) {
        free(cells);
        return NULL;
    }
    return cells;
}

static int16_t *module_memory(int32_t start_io)
{
    Module *m;
    for (m = modules; m && m->start_io != start_io; m = m->next)
        ;
    if (!m) {
        m = calloc(1, sizeof *m);
        m->start_io = start_io;
        m->next = modules;
        modules = m;
    }
    return m->words;
}

static BSTR bstr_from(const char *s)
{
    size_t n = strlen(s);
    char *block = malloc(4 + 2 * n + 2);
    *(uint32_t *)block = (uint32_t)(2 * n);
    BSTR b = (BSTR)(block + 4);
    for (size_t i = 0; i <= n; i++)
        b[i] = (unsigned char)s[i];
    return b;
}

static void bstr_free(BSTR b)
{
    if (b)
        free((char *)b - 4);
}

/* A malloc'd 8-bit copy of a BSTR; characters past 0x7F become '?'. */
static char *narrow(BSTR b)
{
    size_t n = b ? ((uint32_t *)b)[-1] / 2 : 0;
    char *s = malloc(n + 1);
    for (size_t i = 0; i < n; i++)
        s[i] = b[i] < 0x80 ? (char)b[i] : '?';
    s[n] = 0;
    return s;
}

/* ---- The control ---- */

typedef struct Sink { unsigned cookie; void **unk; struct Sink *next; } Sink;
typedef struct { int kind; void **unk; } Target; /* a sink held while the monitor calls it */
typedef struct Control Control;
typedef struct { void **vtbl; Control *owner; int kind; Sink *sinks; } Point;

struct Control {
    void **vtbl;      /* IActProgType, dual */
    void **cpc_vtbl;  /* IConnectionPointContainer */
    Point points[2];  /* one per EVENT_IIDS entry */
    uint32_t refs;
    int open, connected;
    /* the standing status registration */
    int entries, cycle, stop;
    char *list, *names[MAX_ENTRY];
    int32_t *cells[MAX_ENTRY], values[MAX_ENTRY];
    pthread_t monitor;
    pthread_cond_t wake;
};

typedef HRESULT (*QueryFn)(void *, const GUID *, void **);
typedef uint32_t (*RefFn)(void *);
#define CALL(obj, slot, type, ...) (((type)(*(void ***)(obj))[slot])((obj), ##__VA_ARGS__))

/* Locks the PLC and answers ERR_NOT_OPEN when the line is closed. */
static int enter(Control *c)
{
    pthread_mutex_lock(&plc_lock);
    return c->open ? 0 : ERR_NOT_OPEN;
}

static HRESULT done(int32_t *ret, int code)
{
    pthread_mutex_unlock(&plc_lock);
    *ret = code;
    return S_OK;
}

/* The monitor thread: every cycle, tells each advised sink of each device at its paired value. */
static void *monitor(void *arg)
{
    Control *c = arg;
    pthread_mutex_lock(&plc_lock);
    while (!c->stop) {
        struct timespec until;
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_sec += c->cycle;
        while (!c->stop && pthread_cond_timedwait(&c->wake, &plc_lock, &until) != ETIMEDOUT)
            ;
        if (c->stop)
            break;
        int hits[MAX_ENTRY], nhits = 0, nsinks = 0;
        for (int i = 0; i < c->entries; i++)
            if (*c->cells[i] == c->values[i])
                hits[nhits++] = i;
        for (int k = 0; k < 2; k++)
            for (Sink *s = c->points[k].sinks; s; s = s->next)
                nsinks++;
        Target *sinks = malloc(sizeof *sinks * (nsinks + 1));
        nsinks = 0;
        for (int k = 0; k < 2; k++)
            for (Sink *s = c->points[k].sinks; s; s = s->next) {
                CALL(s->unk, 1, RefFn);
                sinks[nsinks].kind = k;
                sinks[nsinks++].unk = s->unk;
            }
        pthread_mutex_unlock(&plc_lock);
        for (int h = 0; h < nhits; h++) {
            BSTR b = bstr_from(c->names[hits[h]]); /* an [In] BSTR: each sink only reads it */
            int32_t value = c->values[hits[h]];
            for (int s = 0; s < nsinks; s++) {
                if (sinks[s].kind == 0) {
                    CALL(sinks[s].unk, 7, HRESULT (*)(void *, BSTR, int32_t, int32_t), b, value, 0);
                } else {
                    VARIANT device = {.vt = VT_BSTR}, data = {.vt = VT_I4}, result = {.vt = VT_I4};
                    device.v.s = b;
                    data.v.l = value;
                    CALL(sinks[s].unk, 7, HRESULT (*)(void *, VARIANT, VARIANT, VARIANT), device, data, result);
                }
            }
            bstr_free(b);
        }
        for (int s = 0; s < nsinks; s++)
            CALL(sinks[s].unk, 2, RefFn);
        free(sinks);
        pthread_mutex_lock(&plc_lock);
    }
    pthread_mutex_unlock(&plc_lock);
    return NULL;
}

/* Ends the standing registration, with the PLC locked; the monitor thread has stopped on return. */
static int end_status(Control *c)
{
    if (!c->entries)
        return ERR_ENTRY;
    c->stop = 1;
    pthread_cond_signal(&c->wake);
    pthread_mutex_unlock(&plc_lock);
    pthread_join(c->monitor, NULL);
    pthread_mutex_lock(&plc_lock);
    c->entries = 0;
    free(c->list);
    return 0;
}

static HRESULT QueryInterface(Control *c, const GUID *iid, void **out)
{
    if (!memcmp(iid, &IID_IUnknown, sizeof *iid) || !memcmp(iid, &IID_IDispatch, sizeof *iid)
        || !memcmp(iid, &IID_IActProgType, sizeof *iid))
        *out = &c->vtbl;
    else if (!memcmp(iid, &IID_IConnectionPointContainer, sizeof *iid))
        *out = &c->cpc_vtbl;
    else {
        *out = NULL;
        return E_NOINTERFACE;
    }
    __atomic_add_fetch(&c->refs, 1, __ATOMIC_SEQ_CST);
    return S_OK;
}

static uint32_t AddRef(Control *c)
{
    return __atomic_add_fetch(&c->refs, 1, __ATOMIC_SEQ_CST);
}

static uint32_t Release(Control *c)
{
    uint32_t left = __atomic_sub_fetch(&c->refs, 1, __ATOMIC_SEQ_CST);
    if (left == 0) {
        pthread_mutex_lock(&plc_lock);
        end_status(c);
        pthread_mutex_unlock(&plc_lock);
        for (int k = 0; k < 2; k++)
            while (c->points[k].sinks) {
                Sink *s = c->points[k].sinks;
                c->points[k].sinks = s->next;
                CALL(s->unk, 2, RefFn);
                free(s);
            }
        pthread_cond_destroy(&c->wake);
        free(c);
    }
    return left;
}

static HRESULT NotImpl(void)
{
    return E_NOTIMPL;
}

static HRESULT Open(Control *c, int32_t *ret)
{
    pthread_mutex_lock(&plc_lock);
    int code = c->open ? ERR_ALREADY_OPEN : 0;
    c->open = 1;
    return done(ret, code);
}

static HRESULT Close(Control *c, int32_t *ret)
{
    pthread_mutex_lock(&plc_lock);
    end_status(c);
    c->open = 0;
    return done(ret, 0);
}

static HRESULT GetCpuType(Control *c, BSTR *name, int32_t *code_out, int32_t *ret)
{
    int code = enter(c);
    *name = code ? NULL : bstr_from(CPU_NAME);
    if (!code)
        *code_out = CPU_CODE;
    return done(ret, code);
}

static HRESULT SetCpuStatus(Control *c, int32_t operation, int32_t *ret)
{
    int code = enter(c);
    if (!code && (operation < 0 || operation > 2))
        code = ERR_ARG;
    if (!code)
        cpu_status = operation;
    return done(ret, code);
}

/* Moves size values between devices and the caller's ints (l) or shorts (s); nothing on refusal. */
static HRESULT move(Control *c, BSTR devices, int32_t size, int random, int write, int32_t *l, int16_t *s, int32_t *ret)
{
    int code = enter(c);
    if (!code) {
        char *text = narrow(devices);
        int32_t **cells = resolve(text, size, random, NULL, &code);
        for (int i = 0; cells && i < size; i++) {
            if (write)
                *cells[i] = l ? l[i] : s[i];
            else if (l)
                l[i] = *cells[i];
            else
                s[i] = (int16_t)*cells[i];
        }
        free(cells);
        free(text);
    }
    return done(ret, code);
}

static HRESULT ReadDeviceBlock(Control *c, BSTR d, int32_t n, int32_t *data, int32_t *ret) { return move(c, d, n, 0, 0, data, NULL, ret); }
static HRESULT WriteDeviceBlock(Control *c, BSTR d, int32_t n, int32_t *data, int32_t *ret) { return move(c, d, n, 0, 1, data, NULL, ret); }
static HRESULT ReadDeviceRandom(Control *c, BSTR d, int32_t n, int32_t *data, int32_t *ret) { return move(c, d, n, 1, 0, data, NULL, ret); }
static HRESULT WriteDeviceRandom(Control *c, BSTR d, int32_t n, int32_t *data, int32_t *ret) { return move(c, d, n, 1, 1, data, NULL, ret); }
static HRESULT ReadDeviceBlock2(Control *c, BSTR d, int32_t n, int16_t *data, int32_t *ret) { return move(c, d, n, 0, 0, NULL, data, ret); }
static HRESULT WriteDeviceBlock2(Control *c, BSTR d, int32_t n, int16_t *data, int32_t *ret) { return move(c, d, n, 0, 1, NULL, data, ret); }
static HRESULT ReadDeviceRandom2(Control *c, BSTR d, int32_t n, int16_t *data, int32_t *ret) { return move(c, d, n, 1, 0, NULL, data, ret); }
static HRESULT WriteDeviceRandom2(Control *c, BSTR d, int32_t n, int16_t *data, int32_t *ret) { return move(c, d, n, 1, 1, NULL, data, ret); }
static HRESULT GetDevice(Control *c, BSTR d, int32_t *data, int32_t *ret) { return move(c, d, 1, 0, 0, data, NULL, ret); }
static HRESULT GetDevice2(Control *c, BSTR d, int16_t *data, int32_t *ret) { return move(c, d, 1, 0, 0, NULL, data, ret); }
static HRESULT SetDevice(Control *c, BSTR d, int32_t data, int32_t *ret) { return move(c, d, 1, 0, 1, &data, NULL, ret); }
static HRESULT SetDevice2(Control *c, BSTR d, int16_t data, int32_t *ret) { return move(c, d, 1, 0, 1, NULL, &data, ret); }

static HRESULT buffer(Control *c, int32_t start_io, int32_t address, int32_t size, int write, int16_t *data, int32_t *ret)
{
    int code = enter(c);
    if (!code && (size < 1 || address < 0 || (long long)address + size > BUFFER_WORDS))
        code = ERR_SIZE;
    if (!code) {
        int16_t *words = module_memory(start_io) + address;
        memcpy(write ? words : data, write ? data : words, sizeof *data * size);
    }
    return done(ret, code);
}

static HRESULT ReadBuffer(Control *c, int32_t io, int32_t a, int32_t n, int16_t *data, int32_t *ret) { return buffer(c, io, a, n, 0, data, ret); }
static HRESULT WriteBuffer(Control *c, int32_t io, int32_t a, int32_t n, int16_t *data, int32_t *ret) { return buffer(c, io, a, n, 1, data, ret); }

static HRESULT GetClockData(Control *c, int16_t *year, int16_t *month, int16_t *day, int16_t *dow, int16_t *hour,
                            int16_t *minute, int16_t *second, int32_t *ret)
{
    int code = enter(c);
    if (!code) {
        struct tm tm;
        time_t now = time(NULL) + clock_offset;
        localtime_r(&now, &tm);
        *year = (int16_t)(tm.tm_year + 1900);
        *month = (int16_t)(tm.tm_mon + 1);
        *day = (int16_t)tm.tm_mday;
        *dow = (int16_t)tm.tm_wday;
        *hour = (int16_t)tm.tm_hour;
        *minute = (int16_t)tm.tm_min;
        *second = (int16_t)tm.tm_sec;
    }
    return done(ret, code);
}

static HRESULT SetClockData(Control *c, int16_t year, int16_t month, int16_t day, int16_t dow, int16_t hour,
                            int16_t minute, int16_t second, int32_t *ret)
{
    int code = enter(c);
    struct tm tm = {.tm_sec = second, .tm_min = minute, .tm_hour = hour, .tm_mday = day, .tm_mon = month - 1,
                    .tm_year = year - 1900, .tm_isdst = -1};
    if (!code && (year < 1970 || year > 2099 || month < 1 || month > 12 || day < 1 || dow < 0 || dow > 6
                  || hour < 0 || hour > 23 || minute < 0 || minute > 59 || second < 0 || second > 59))
        code = ERR_ARG;
    if (!code) {
        time_t set = mktime(&tm);
        if (tm.tm_mday != day) /* a day past the month's end rolled over */
            code = ERR_ARG;
        else
            clock_offset = set - time(NULL);
    }
    return done(ret, code);
}

static HRESULT CheckDeviceString(Control *c, BSTR device, int32_t check_type, int32_t size, int32_t *type,
                                 BSTR *name, int32_t *number, int32_t *radix, int32_t *ret)
{
    int code = enter(c);
    *name = NULL;
    if (!code) {
        char *text = narrow(device);
        const Kind *kind = parse_device(text, number);
        free(text);
        if (!kind)
            code = ERR_DEVICE;
        else {
            *type = kind->type;
            *name = bstr_from(kind->letters);
            *radix = kind->radix;
        }
    }
    return done(ret, code);
}

static HRESULT EntryDeviceStatus(Control *c, BSTR devices, int32_t size, int32_t cycle, int32_t *data, int32_t *ret)
{
    int code = enter(c);
    if (!code && c->entries)
        code = ERR_ENTRY;
    else if (!code && (size < 1 || size > MAX_ENTRY))
        code = ERR_SIZE;
    else if (!code && (cycle < 1 || cycle > 3600))
        code = ERR_ARG;
    if (!code) {
        char *text = narrow(devices);
        int32_t **cells = resolve(text, size, 1, c->names, &code);
        if (cells) {
            memcpy(c->cells, cells, sizeof *cells * size);
            memcpy(c->values, data, sizeof *data * size);
            c->list = text;
            c->entries = size;
            c->cycle = cycle;
            c->stop = 0;
            pthread_create(&c->monitor, NULL, monitor, c);
        } else
            free(text);
        free(cells);
    }
    return done(ret, code);
}

static HRESULT FreeDeviceStatus(Control *c, int32_t *ret)
{
    int code = enter(c);
    if (!code)
        code = end_status(c);
    return done(ret, code);
}

static HRESULT Connect(Control *c, int32_t *ret)
{
    pthread_mutex_lock(&plc_lock);
    c->connected = 1;
    return done(ret, 0);
}

static HRESULT Disconnect(Control *c, int32_t *ret)
{
    pthread_mutex_lock(&plc_lock);
    int code = c->connected ? 0 : ERR_NOT_CONNECTED;
    c->connected = 0;
    return done(ret, code);
}

static HRESULT GetCpuListOnEther(Control *c, int32_t timeout, int32_t list_size, int32_t *list, int32_t *count, int32_t *ret)
{
    int code = enter(c);
    if (!code) {
        *count = list_size >= 1;
        if (*count)
            list[0] = CPU_CODE;
    }
    return done(ret, code);
}

static void *control_vtbl[] = {
    QueryInterface, AddRef, Release, NotImpl, NotImpl, NotImpl, NotImpl,
    Open, Close, GetCpuType, SetCpuStatus, ReadDeviceBlock, WriteDeviceBlock, ReadDeviceRandom,
    WriteDeviceRandom, ReadBuffer, WriteBuffer, GetClockData, SetClockData, SetDevice, GetDevice,
    CheckDeviceString, EntryDeviceStatus, FreeDeviceStatus, ReadDeviceBlock2, WriteDeviceBlock2,
    ReadDeviceRandom2, WriteDeviceRandom2, GetDevice2, SetDevice2, Connect, Disconnect, GetCpuListOnEther,
};

/* ---- Connection points: the container and each point share the control's reference count ---- */

#define CONTAINER(p) ((Control *)((char *)(p) - offsetof(Control, cpc_vtbl)))

static HRESULT ContainerQuery(void **self, const GUID *iid, void **out) { return QueryInterface(CONTAINER(self), iid, out); }
static uint32_t ContainerAddRef(void **self) { return AddRef(CONTAINER(self)); }
static uint32_t ContainerRelease(void **self) { return Release(CONTAINER(self)); }

static HRESULT FindConnectionPoint(void **self, const GUID *iid, void **out)
{
    Control *c = CONTAINER(self);
    for (int k = 0; k < 2; k++)
        if (!memcmp(iid, &EVENT_IIDS[k], sizeof *iid)) {
            *out = &c->points[k];
            AddRef(c);
            return S_OK;
        }
    *out = NULL;
    return CONNECT_E_NOCONNECTION;
}

static void *container_vtbl[] = {ContainerQuery, ContainerAddRef, ContainerRelease, NotImpl, FindConnectionPoint};

static HRESULT PointQuery(Point *p, const GUID *iid, void **out)
{
    if (memcmp(iid, &IID_IUnknown, sizeof *iid) && memcmp(iid, &IID_IConnectionPoint, sizeof *iid)) {
        *out = NULL;
        return E_NOINTERFACE;
    }
    *out = p;
    AddRef(p->owner);
    return S_OK;
}

static uint32_t PointAddRef(Point *p) { return AddRef(p->owner); }
static uint32_t PointRelease(Point *p) { return Release(p->owner); }

static HRESULT GetConnectionInterface(Point *p, GUID *iid)
{
    *iid = EVENT_IIDS[p->kind];
    return S_OK;
}

static HRESULT GetConnectionPointContainer(Point *p, void **out)
{
    *out = &p->owner->cpc_vtbl;
    AddRef(p->owner);
    return S_OK;
}

static HRESULT Advise(Point *p, void *sink, uint32_t *cookie)
{
    void **unk;
    if (!sink || CALL(sink, 0, QueryFn, &EVENT_IIDS[p->kind], (void **)&unk) != S_OK)
        return CONNECT_E_CANNOTCONNECT;
    Sink *s = malloc(sizeof *s);
    pthread_mutex_lock(&plc_lock);
    s->cookie = *cookie = next_cookie++;
    s->unk = unk;
    s->next = p->sinks;
    p->sinks = s;
    pthread_mutex_unlock(&plc_lock);
    return S_OK;
}

static HRESULT Unadvise(Point *p, uint32_t cookie)
{
    pthread_mutex_lock(&plc_lock);
    Sink **at = &p->sinks, *s;
    while (*at && (*at)->cookie != cookie)
        at = &(*at)->next;
    if ((s = *at))
        *at = s->next;
    pthread_mutex_unlock(&plc_lock);
    if (!s)
        return CONNECT_E_NOCONNECTION;
    CALL(s->unk, 2, RefFn);
    free(s);
    return S_OK;
}

static void *point_vtbl[] = {
    PointQuery, PointAddRef, PointRelease, GetConnectionInterface, GetConnectionPointContainer,
    Advise, Unadvise, NotImpl,
};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
    if (memcmp(clsid, &CLSID_ActProgType, sizeof *clsid)) {
        *out = NULL;
        return REGDB_E_CLASSNOTREG;
    }
    Control *c = calloc(1, sizeof *c);
    c->vtbl = control_vtbl;
    c->cpc_vtbl = container_vtbl;
    c->refs = 1;
    pthread_cond_init(&c->wake, NULL);
    for (int k = 0; k < 2; k++) {
        c->points[k].vtbl = point_vtbl;
        c->points[k].owner = c;
        c->points[k].kind = k;
    }
    HRESULT hr = QueryInterface(c, iid, out);
    Release(c);
    return hr;
}
