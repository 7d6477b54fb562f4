/* Stand-in for tapi32.dll, the Windows Telephony API (TAPI 2 line functions), for Mono on Linux: only the
   functions 004's TAPI wrapper (TapiManager, TapiLine, TapiCall) calls. Its lines are Hayes-style modems on
   serial devices named by the setting SERVLINK_TAPI_LINES ("line name=device path;..."). A call opens the
   device, dials with ATDT, reports its states from the modem's answers (CONNECT, BUSY, NO CARRIER, ...) as
   LINE_CALLSTATE messages read with lineGetMessage, and lineGetID("comm/datamodem") hands over the open
   device: a new file descriptor in place of the Windows HANDLE, which the caller closes.
   Mapped to "tapi32.dll" by Obtanix.Servlink.dll.config. */
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/eventfd.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

typedef uint32_t DWORD;
typedef uintptr_t DWORD_PTR;
typedef int32_t LONG;

#define LINEERR_BADDEVICEID ((LONG)0x80000002)
#define LINEERR_INCOMPATIBLEAPIVERSION ((LONG)0x8000000C)
#define LINEERR_INVALADDRESS ((LONG)0x80000010)
#define LINEERR_INVALAPPHANDLE ((LONG)0x80000014)
#define LINEERR_INVALBEARERMODE ((LONG)0x80000016)
#define LINEERR_INVALCALLHANDLE ((LONG)0x80000018)
#define LINEERR_INVALCALLSELECT ((LONG)0x8000001B)
#define LINEERR_INVALCALLSTATE ((LONG)0x8000001C)
#define LINEERR_INVALDEVICECLASS ((LONG)0x80000023)
#define LINEERR_INVALLINEHANDLE ((LONG)0x8000002B)
#define LINEERR_INVALMEDIAMODE ((LONG)0x8000002F)
#define LINEERR_INVALPARAM ((LONG)0x80000032)
#define LINEERR_INVALPOINTER ((LONG)0x80000035)
#define LINEERR_NOMEM ((LONG)0x80000044)
#define LINEERR_OPERATIONFAILED ((LONG)0x80000048)
#define LINEERR_RESOURCEUNAVAIL ((LONG)0x8000004B)
#define LINEERR_STRUCTURETOOSMALL ((LONG)0x8000004D)

#define LINE_CALLSTATE 2
#define LINE_REPLY 12
#define LINECALLSTATE_IDLE 0x1
#define LINECALLSTATE_DIALTONE 0x8
#define LINECALLSTATE_DIALING 0x10
#define LINECALLSTATE_BUSY 0x40
#define LINECALLSTATE_CONNECTED 0x100
#define LINECALLSTATE_PROCEEDING 0x200
#define LINECALLSTATE_DISCONNECTED 0x4000
#define LINEDIALTONEMODE_NORMAL 0x1
#define LINEBUSYMODE_UNKNOWN 0x4
#define LINECONNECTEDMODE_ACTIVE 0x1
#define LINEDISCONNECTMODE_NORMAL 0x1
#define LINEDISCONNECTMODE_UNKNOWN 0x2
#define LINEDISCONNECTMODE_BUSY 0x20
#define LINEDISCONNECTMODE_NOANSWER 0x40
#define LINEDISCONNECTMODE_UNAVAIL 0x800
#define LINEDISCONNECTMODE_NODIALTONE 0x1000
#define LINECALLPRIVILEGE_OWNER 0x4
#define LINEMEDIAMODE_INTERACTIVEVOICE 0x4
#define LINEMEDIAMODE_DATAMODEM 0x10
#define LINEBEARERMODE_VOICE 0x1
#define LINEADDRESSMODE_ADDRESSID 0x1
#define LINECALLSELECT_LINE 0x1
#define LINECALLSELECT_ADDRESS 0x2
#define LINECALLSELECT_CALL 0x4
#define LINEINITIALIZEEXOPTION_USEEVENT 0x2
#define LINETRANSLATEOPTION_FORCELOCAL 0x4
#define LINETRANSLATEOPTION_FORCELD 0x8
#define LINETRANSLATERESULT_CANONICAL 0x1
#define STRINGFORMAT_ASCII 1
#define STRINGFORMAT_BINARY 4
#define INFINITE 0xFFFFFFFF
#define VERSION_LOW 0x00020000   /* lineInitializeEx and lineGetMessage are TAPI 2.0 */
#define VERSION_HIGH 0x00020002  /* the TAPI 2 line functions below */

typedef struct { DWORD dwTotalSize, dwNeededSize, dwUsedSize, dwOptions; void *hEvent; DWORD dwCompletionKey; } LINEINITIALIZEEXPARAMS;
typedef struct { DWORD hDevice, dwMessageID; DWORD_PTR dwCallbackInstance, dwParam1, dwParam2, dwParam3; } LINEMESSAGE;
typedef struct { DWORD dwExtensionID0, dwExtensionID1, dwExtensionID2, dwExtensionID3; } LINEEXTENSIONID;
typedef struct { DWORD dwDialPause, dwDialSpeed, dwDigitDuration, dwWaitForDialtone; } LINEDIALPARAMS;
/* The TAPI 2.0 fixed part: the members this stand-in fills, then the rest left zero. */
typedef struct {
    DWORD dwTotalSize, dwNeededSize, dwUsedSize, dwProviderInfoSize, dwProviderInfoOffset, dwSwitchInfoSize,
        dwSwitchInfoOffset, dwPermanentLineID, dwLineNameSize, dwLineNameOffset, dwStringFormat, dwAddressModes,
        dwNumAddresses, dwBearerModes, dwMaxRate, dwMediaModes;
    DWORD rest[47];
} LINEDEVCAPS;
/* The members read here; the caller's structure is larger. */
typedef struct {
    DWORD dwTotalSize, dwBearerMode, dwMinRate, dwMaxRate, dwMediaMode, dwCallParamFlags, dwAddressMode, dwAddressID;
    LINEDIALPARAMS DialParams;
} LINECALLPARAMS;
typedef struct {
    DWORD dwTotalSize, dwNeededSize, dwUsedSize, dwDialableStringSize, dwDialableStringOffset,
        dwDisplayableStringSize, dwDisplayableStringOffset, dwCurrentCountry, dwDestCountry, dwTranslateResults;
} LINETRANSLATEOUTPUT;
typedef struct { DWORD dwTotalSize, dwNeededSize, dwUsedSize, dwStringFormat, dwStringSize, dwStringOffset; } VARSTRING;

#define SLOTS 64
#define QUEUE 256
#define DIAL_SECONDS 60

struct device { char name[128]; char path[256]; };
struct app { DWORD handle; int event; LINEMESSAGE queue[QUEUE]; int head, count; };
struct line { DWORD handle; struct app *app; int device; DWORD_PTR instance; };
/* A call's device belongs to its dialing thread until that thread ends; then to the call. */
struct call {
    DWORD handle, state;
    struct line *line;
    int fd, dialing, released, told;
    volatile int dropped;
    char path[256], dial[128];
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t arrived = PTHREAD_COND_INITIALIZER;
static struct device devices[SLOTS];
static int device_count;
static struct app apps[SLOTS];
static struct line lines[SLOTS];
static struct call calls[SLOTS];
static DWORD generation, last_request;

/* Handles carry a generation above the slot number, so a stale handle finds nothing. */
static DWORD new_handle(int slot) { return (++generation << 8) | (DWORD)slot; }
static struct app *find_app(DWORD h) { return (h & 0xFF) < SLOTS && h && apps[h & 0xFF].handle == h ? &apps[h & 0xFF] : NULL; }
static struct line *find_line(DWORD h) { return (h & 0xFF) < SLOTS && h && lines[h & 0xFF].handle == h ? &lines[h & 0xFF] : NULL; }
static struct call *find_call(DWORD h) { return (h & 0xFF) < SLOTS && h && calls[h & 0xFF].handle == h ? &calls[h & 0xFF] : NULL; }
static DWORD new_request(void) { last_request = last_request >= 0x7FFFFFFF ? 1 : last_request + 1; return last_request; }

/* "name=path;name=path" from the setting, read again by each lineInitializeEx. */
static void read_devices(void)
{
    const char *setting = getenv("SERVLINK_TAPI_LINES");
    device_count = 0;
    while (setting && *setting && device_count < SLOTS) {
        const char *end = strchr(setting, ';'), *equals = strchr(setting, '=');
        size_t length = end ? (size_t)(end - setting) : strlen(setting);
        if (equals && equals < setting + length) {
            struct device *d = &devices[device_count++];
            const char *name = setting, *name_end = equals, *path = equals + 1, *path_end = setting + length;
            while (name < name_end && *name == ' ') name++;
            while (name_end > name && name_end[-1] == ' ') name_end--;
            while (path < path_end && *path == ' ') path++;
            while (path_end > path && path_end[-1] == ' ') path_end--;
            snprintf(d->name, sizeof d->name, "%.*s", (int)(name_end - name), name);
            snprintf(d->path, sizeof d->path, "%.*s", (int)(path_end - path), path);
        }
        setting = end ? end + 1 : NULL;
    }
}

/* Queues a message for the application and signals its event; lock held. */
static void post(struct app *app, DWORD device, DWORD id, DWORD_PTR instance, DWORD_PTR p1, DWORD_PTR p2, DWORD_PTR p3)
{
    uint64_t one = 1;
    LINEMESSAGE *m;
    if (app->count == QUEUE)
        return;   /* an application that reads no messages loses the newest */
    m = &app->queue[(app->head + app->count++) % QUEUE];
    m->hDevice = device; m->dwMessageID = id; m->dwCallbackInstance = instance;
    m->dwParam1 = p1; m->dwParam2 = p2; m->dwParam3 = p3;
    if (write(app->event, &one, sizeof one) < 0) { /* the counter cannot overflow here */ }
    pthread_cond_broadcast(&arrived);
}

/* Reports a call state to the line's application; a dropped call reports nothing more. Lock held. */
static void set_state(struct call *call, DWORD state, DWORD mode)
{
    if (call->dropped)
        return;
    call->state = state;
    post(call->line->app, call->handle, LINE_CALLSTATE, call->line->instance, state, mode, call->told ? 0 : LINECALLPRIVILEGE_OWNER);
    call->told = 1;
}

/* Hangs up: the device closes now, or when the dialing thread ends. Lock held. */
static void hang_up(struct call *call)
{
    call->dropped = 1;
    call->state = LINECALLSTATE_IDLE;
    if (!call->dialing && call->fd >= 0) {
        close(call->fd);
        call->fd = -1;
    }
}

static void release(struct call *call)
{
    call->released = 1;
    if (!call->dialing)
        call->handle = 0;
}

static void close_line(struct line *line)
{
    int i;
    for (i = 0; i < SLOTS; i++)
        if (calls[i].handle && calls[i].line == line) {
            hang_up(&calls[i]);
            release(&calls[i]);
        }
    line->handle = 0;
}

/* Sends the dial command and reads the modem's answers until one ends the dialing. */
static void *dial(void *argument)
{
    struct call *call = argument;
    char answer[512], command[160];
    size_t length = 0;
    int done = 0;
    DWORD state = LINECALLSTATE_DISCONNECTED, mode = LINEDISCONNECTMODE_NOANSWER;
    time_t deadline = time(NULL) + DIAL_SECONDS;
    struct termios settings;
    int fd = open(call->path, O_RDWR | O_NOCTTY | O_NONBLOCK);
    if (fd >= 0 && tcgetattr(fd, &settings) == 0) {
        cfmakeraw(&settings);
        settings.c_cflag |= CLOCAL | CREAD;
        tcsetattr(fd, TCSANOW, &settings);
        fcntl(fd, F_SETFL, 0);
    }
    pthread_mutex_lock(&lock);
    call->fd = fd;
    if (fd >= 0)
        set_state(call, LINECALLSTATE_DIALTONE, LINEDIALTONEMODE_NORMAL);
    pthread_mutex_unlock(&lock);
    snprintf(command, sizeof command, "ATDT%s\r", call->dial);
    if (fd < 0 || write(fd, command, strlen(command)) < 0)
        mode = LINEDISCONNECTMODE_UNAVAIL, done = 1;
    else {
        pthread_mutex_lock(&lock);
        set_state(call, LINECALLSTATE_DIALING, 0);
        set_state(call, LINECALLSTATE_PROCEEDING, 0);
        pthread_mutex_unlock(&lock);
    }
    while (fd >= 0 && !done && !call->dropped) {
        struct pollfd ready = { fd, POLLIN, 0 };
        char *start, *end;
        ssize_t count;
        if (time(NULL) >= deadline) {
            if (write(fd, "\r", 1) < 0) { }   /* any character ends a modem's dialing */
            break;
        }
        if (poll(&ready, 1, 100) <= 0)
            continue;
        count = read(fd, answer + length, sizeof answer - 1 - length);
        if (count <= 0) {
            mode = LINEDISCONNECTMODE_UNAVAIL;   /* the device went away */
            break;
        }
        length += (size_t)count;
        answer[length] = 0;
        /* Each complete line of the answer is a result code, an echo or empty. */
        for (start = answer; !done && (end = strpbrk(start, "\r\n")); start = end + 1) {
            *end = 0;
            done = 1;
            if (!strncmp(start, "CONNECT", 7))
                state = LINECALLSTATE_CONNECTED, mode = LINECONNECTEDMODE_ACTIVE;
            else if (!strcmp(start, "BUSY"))
                state = LINECALLSTATE_BUSY, mode = LINEBUSYMODE_UNKNOWN;
            else if (!strcmp(start, "NO CARRIER") || !strcmp(start, "NO ANSWER"))
                mode = LINEDISCONNECTMODE_NOANSWER;
            else if (!strcmp(start, "NO DIALTONE") || !strcmp(start, "NO DIAL TONE"))
                mode = LINEDISCONNECTMODE_NODIALTONE;
            else if (!strcmp(start, "ERROR"))
                mode = LINEDISCONNECTMODE_UNKNOWN;
            else
                done = 0;
        }
        length = strlen(start);
        memmove(answer, start, length + 1);
        if (length == sizeof answer - 1)
            length = 0;
    }
    pthread_mutex_lock(&lock);
    if (state == LINECALLSTATE_CONNECTED)
        set_state(call, LINECALLSTATE_CONNECTED, mode);
    else {
        if (state == LINECALLSTATE_BUSY) {
            set_state(call, LINECALLSTATE_BUSY, mode);
            mode = LINEDISCONNECTMODE_BUSY;
        }
        set_state(call, LINECALLSTATE_DISCONNECTED, mode);
        if (call->fd >= 0)
            close(call->fd);   /* the modem is back on hook */
        call->fd = -1;
    }
    call->dialing = 0;
    if (call->dropped && call->fd >= 0) {
        close(call->fd);
        call->fd = -1;
    }
    if (call->released)
        call->handle = 0;
    pthread_mutex_unlock(&lock);
    return NULL;
}

LONG lineInitializeEx(DWORD *lphLineApp, void *hInstance, void *lpfnCallback, const char *lpszFriendlyAppName,
                      DWORD *lpdwNumDevs, DWORD *lpdwAPIVersion, LINEINITIALIZEEXPARAMS *params)
{
    int slot;
    LONG result = LINEERR_NOMEM;
    if (!lphLineApp || !lpdwNumDevs || !lpdwAPIVersion || !params)
        return LINEERR_INVALPOINTER;
    if (params->dwTotalSize < sizeof *params)
        return LINEERR_STRUCTURETOOSMALL;
    if (params->dwOptions != LINEINITIALIZEEXOPTION_USEEVENT)
        return LINEERR_INVALPARAM;   /* only the event handle notification mechanism */
    pthread_mutex_lock(&lock);
    for (slot = 0; slot < SLOTS && apps[slot].handle; slot++)
        ;
    if (slot < SLOTS && (apps[slot].event = eventfd(0, EFD_NONBLOCK | EFD_CLOEXEC)) >= 0) {
        read_devices();
        apps[slot].handle = *lphLineApp = new_handle(slot);
        apps[slot].head = apps[slot].count = 0;
        params->dwNeededSize = params->dwUsedSize = sizeof *params;
        params->hEvent = (void *)(intptr_t)apps[slot].event;
        *lpdwNumDevs = (DWORD)device_count;
        *lpdwAPIVersion = VERSION_HIGH;
        result = 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineShutdown(DWORD hLineApp)
{
    int i;
    struct app *app;
    pthread_mutex_lock(&lock);
    app = find_app(hLineApp);
    if (app) {
        for (i = 0; i < SLOTS; i++)
            if (lines[i].handle && lines[i].app == app)
                close_line(&lines[i]);
        close(app->event);
        app->handle = 0;
        pthread_cond_broadcast(&arrived);   /* waiting lineGetMessage calls return */
    }
    pthread_mutex_unlock(&lock);
    return app ? 0 : LINEERR_INVALAPPHANDLE;
}

LONG lineGetMessage(DWORD hLineApp, LINEMESSAGE *lpMessage, DWORD dwTimeout)
{
    struct app *app;
    struct timespec deadline;
    LONG result = 0;
    uint64_t count;
    if (!lpMessage)
        return LINEERR_INVALPOINTER;
    clock_gettime(CLOCK_REALTIME, &deadline);
    deadline.tv_sec += dwTimeout / 1000;
    deadline.tv_nsec += (long)(dwTimeout % 1000) * 1000000;
    if (deadline.tv_nsec >= 1000000000) {
        deadline.tv_sec++;
        deadline.tv_nsec -= 1000000000;
    }
    pthread_mutex_lock(&lock);
    while ((app = find_app(hLineApp)) && app->count == 0 && dwTimeout != 0) {
        if (dwTimeout == INFINITE)
            pthread_cond_wait(&arrived, &lock);
        else if (pthread_cond_timedwait(&arrived, &lock, &deadline) == ETIMEDOUT)
            break;
    }
    app = find_app(hLineApp);
    if (!app)
        result = LINEERR_INVALAPPHANDLE;
    else if (app->count == 0)
        result = LINEERR_OPERATIONFAILED;
    else {
        *lpMessage = app->queue[app->head];
        app->head = (app->head + 1) % QUEUE;
        if (--app->count == 0 && read(app->event, &count, sizeof count) < 0) { /* already reset */ }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineNegotiateAPIVersion(DWORD hLineApp, DWORD dwDeviceID, DWORD dwAPILowVersion, DWORD dwAPIHighVersion,
                             DWORD *lpdwAPIVersion, LINEEXTENSIONID *lpExtensionID)
{
    LONG result = 0;
    pthread_mutex_lock(&lock);
    if (!find_app(hLineApp))
        result = LINEERR_INVALAPPHANDLE;
    else if (dwDeviceID >= (DWORD)device_count)
        result = LINEERR_BADDEVICEID;
    else if (!lpdwAPIVersion || !lpExtensionID)
        result = LINEERR_INVALPOINTER;
    else if (dwAPILowVersion > VERSION_HIGH || dwAPIHighVersion < VERSION_LOW)
        result = LINEERR_INCOMPATIBLEAPIVERSION;
    else {
        *lpdwAPIVersion = dwAPIHighVersion < VERSION_HIGH ? dwAPIHighVersion : VERSION_HIGH;
        memset(lpExtensionID, 0, sizeof *lpExtensionID);   /* no provider extensions */
    }
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineGetDevCaps(DWORD hLineApp, DWORD dwDeviceID, DWORD dwAPIVersion, DWORD dwExtVersion, LINEDEVCAPS *caps)
{
    LONG result = 0;
    pthread_mutex_lock(&lock);
    if (!find_app(hLineApp))
        result = LINEERR_INVALAPPHANDLE;
    else if (dwDeviceID >= (DWORD)device_count)
        result = LINEERR_BADDEVICEID;
    else if (dwAPIVersion < VERSION_LOW || dwAPIVersion > VERSION_HIGH)
        result = LINEERR_INCOMPATIBLEAPIVERSION;
    else if (!caps)
        result = LINEERR_INVALPOINTER;
    else if (caps->dwTotalSize < sizeof *caps)
        result = LINEERR_STRUCTURETOOSMALL;
    else {
        DWORD total = caps->dwTotalSize, name = (DWORD)strlen(devices[dwDeviceID].name) + 1;
        memset(caps, 0, sizeof *caps);
        caps->dwTotalSize = total;
        caps->dwNeededSize = caps->dwUsedSize = sizeof *caps + name;
        if (total < caps->dwNeededSize)
            caps->dwUsedSize = sizeof *caps;
        else {
            memcpy((char *)caps + sizeof *caps, devices[dwDeviceID].name, name);
            caps->dwLineNameSize = name;
            caps->dwLineNameOffset = sizeof *caps;
        }
        caps->dwPermanentLineID = dwDeviceID;
        caps->dwStringFormat = STRINGFORMAT_ASCII;
        caps->dwAddressModes = LINEADDRESSMODE_ADDRESSID;
        caps->dwNumAddresses = 1;
        caps->dwBearerModes = LINEBEARERMODE_VOICE;
        caps->dwMaxRate = 115200;
        caps->dwMediaModes = LINEMEDIAMODE_DATAMODEM;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineOpen(DWORD hLineApp, DWORD dwDeviceID, DWORD *lphLine, DWORD dwAPIVersion, DWORD dwExtVersion,
              DWORD_PTR dwCallbackInstance, DWORD dwPrivileges, DWORD dwMediaModes, const LINECALLPARAMS *lpCallParams)
{
    int slot;
    LONG result = 0;
    struct app *app;
    pthread_mutex_lock(&lock);
    app = find_app(hLineApp);
    for (slot = 0; slot < SLOTS && lines[slot].handle; slot++)
        ;
    if (!app)
        result = LINEERR_INVALAPPHANDLE;
    else if (dwDeviceID >= (DWORD)device_count)
        result = LINEERR_BADDEVICEID;
    else if (!lphLine)
        result = LINEERR_INVALPOINTER;
    else if (dwAPIVersion < VERSION_LOW || dwAPIVersion > VERSION_HIGH)
        result = LINEERR_INCOMPATIBLEAPIVERSION;
    else if ((dwPrivileges & LINECALLPRIVILEGE_OWNER) && (!dwMediaModes || (dwMediaModes & ~LINEMEDIAMODE_DATAMODEM)))
        result = LINEERR_INVALMEDIAMODE;   /* the lines are data modems */
    else if (slot == SLOTS)
        result = LINEERR_RESOURCEUNAVAIL;
    else {
        lines[slot].app = app;
        lines[slot].device = (int)dwDeviceID;
        lines[slot].instance = dwCallbackInstance;
        lines[slot].handle = *lphLine = new_handle(slot);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineClose(DWORD hLine)
{
    struct line *line;
    pthread_mutex_lock(&lock);
    line = find_line(hLine);
    if (line)
        close_line(line);
    pthread_mutex_unlock(&lock);
    return line ? 0 : LINEERR_INVALLINEHANDLE;
}

/* Keeps what a modem dials: digits, * #, and the dial modifiers; the canonical "+" and any formatting go. */
static void dialable(const char *address, char *out, size_t size)
{
    size_t n = 0;
    for (; *address && n + 1 < size; address++)
        if ((*address >= '0' && *address <= '9') || strchr("*#,WwPpTt!@$", *address))
            out[n++] = *address;
    out[n] = 0;
}

LONG lineTranslateAddress(DWORD hLineApp, DWORD dwDeviceID, DWORD dwAPIVersion, const char *lpszAddressIn,
                          DWORD dwCard, DWORD dwTranslateOptions, LINETRANSLATEOUTPUT *out)
{
    LONG result = 0;
    char dial[128];
    pthread_mutex_lock(&lock);
    if (!find_app(hLineApp))
        result = LINEERR_INVALAPPHANDLE;
    else if (dwDeviceID >= (DWORD)device_count)
        result = LINEERR_BADDEVICEID;
    else if (!lpszAddressIn || !out)
        result = LINEERR_INVALPOINTER;
    else if ((dwTranslateOptions & LINETRANSLATEOPTION_FORCELOCAL) && (dwTranslateOptions & LINETRANSLATEOPTION_FORCELD))
        result = LINEERR_INVALPARAM;
    else if (out->dwTotalSize < sizeof *out)
        result = LINEERR_STRUCTURETOOSMALL;
    else {
        DWORD total = out->dwTotalSize, dial_size, display_size = (DWORD)strlen(lpszAddressIn) + 1;
        dialable(lpszAddressIn, dial, sizeof dial);
        dial_size = (DWORD)strlen(dial) + 1;
        memset(out, 0, sizeof *out);
        out->dwTotalSize = total;
        out->dwNeededSize = out->dwUsedSize = sizeof *out + dial_size + display_size;
        if (total < out->dwNeededSize)
            out->dwUsedSize = sizeof *out;
        else {
            out->dwDialableStringSize = dial_size;
            out->dwDialableStringOffset = sizeof *out;
            memcpy((char *)out + out->dwDialableStringOffset, dial, dial_size);
            out->dwDisplayableStringSize = display_size;
            out->dwDisplayableStringOffset = sizeof *out + dial_size;
            memcpy((char *)out + out->dwDisplayableStringOffset, lpszAddressIn, display_size);
        }
        out->dwTranslateResults = lpszAddressIn[0] == '+' ? LINETRANSLATERESULT_CANONICAL : 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineMakeCall(DWORD hLine, DWORD *lphCall, const char *lpszDestAddress, DWORD dwCountryCode,
                  const LINECALLPARAMS *lpCallParams)
{
    int slot;
    LONG result;
    struct line *line;
    pthread_t thread;
    DWORD media = LINEMEDIAMODE_INTERACTIVEVOICE, bearer = LINEBEARERMODE_VOICE;   /* the defaults without call parameters */
    if (lpCallParams && lpCallParams->dwTotalSize < sizeof *lpCallParams)
        return LINEERR_STRUCTURETOOSMALL;
    if (lpCallParams && lpCallParams->dwMediaMode)
        media = lpCallParams->dwMediaMode;
    if (lpCallParams && lpCallParams->dwBearerMode)
        bearer = lpCallParams->dwBearerMode;
    pthread_mutex_lock(&lock);
    line = find_line(hLine);
    for (slot = 0; slot < SLOTS && calls[slot].handle; slot++)
        ;
    if (!line)
        result = LINEERR_INVALLINEHANDLE;
    else if (!lphCall)
        result = LINEERR_INVALPOINTER;
    else if (!lpszDestAddress || !*lpszDestAddress)
        result = LINEERR_INVALADDRESS;
    else if (media != LINEMEDIAMODE_DATAMODEM)
        result = LINEERR_INVALMEDIAMODE;
    else if (bearer != LINEBEARERMODE_VOICE)
        result = LINEERR_INVALBEARERMODE;
    else if (slot == SLOTS)
        result = LINEERR_RESOURCEUNAVAIL;
    else {
        struct call *call = &calls[slot];
        memset(call, 0, sizeof *call);
        call->line = line;
        call->fd = -1;
        call->dialing = 1;
        snprintf(call->path, sizeof call->path, "%s", devices[line->device].path);
        dialable(lpszDestAddress, call->dial, sizeof call->dial);
        call->handle = new_handle(slot);
        if (pthread_create(&thread, NULL, dial, call) != 0) {
            call->handle = 0;
            result = LINEERR_RESOURCEUNAVAIL;
        } else {
            /* The reply goes before the call's states: the thread waits for the lock to report them. */
            pthread_detach(thread);
            *lphCall = call->handle;
            result = (LONG)new_request();
            post(line->app, 0, LINE_REPLY, 0, (DWORD)result, 0, 0);
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineDrop(DWORD hCall, const char *lpsUserUserInfo, DWORD dwSize)
{
    LONG result;
    struct call *call;
    pthread_mutex_lock(&lock);
    call = find_call(hCall);
    if (!call || call->released)
        result = LINEERR_INVALCALLHANDLE;
    else if (call->state == LINECALLSTATE_IDLE)
        result = LINEERR_INVALCALLSTATE;
    else {
        result = (LONG)new_request();
        post(call->line->app, 0, LINE_REPLY, 0, (DWORD)result, 0, 0);
        set_state(call, LINECALLSTATE_IDLE, 0);
        hang_up(call);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineDeallocateCall(DWORD hCall)
{
    LONG result = 0;
    struct call *call;
    pthread_mutex_lock(&lock);
    call = find_call(hCall);
    if (!call || call->released)
        result = LINEERR_INVALCALLHANDLE;
    else if (call->state != LINECALLSTATE_IDLE)
        result = LINEERR_INVALCALLSTATE;   /* the owner drops a call before it lets it go */
    else
        release(call);
    pthread_mutex_unlock(&lock);
    return result;
}

LONG lineGetID(DWORD hLine, DWORD dwAddressID, DWORD hCall, DWORD dwSelect, VARSTRING *lpDeviceID,
               const char *lpszDeviceClass)
{
    LONG result = 0;
    struct line *line = NULL;
    struct call *call = NULL;
    pthread_mutex_lock(&lock);
    if (dwSelect == LINECALLSELECT_CALL) {
        call = find_call(hCall);
        if (!call || call->released)
            result = LINEERR_INVALCALLHANDLE;
        else
            line = call->line;
    } else if (dwSelect == LINECALLSELECT_LINE || dwSelect == LINECALLSELECT_ADDRESS) {
        if (!(line = find_line(hLine)))
            result = LINEERR_INVALLINEHANDLE;
    } else
        result = LINEERR_INVALCALLSELECT;
    if (result == 0 && (!lpDeviceID || !lpszDeviceClass))
        result = LINEERR_INVALPOINTER;
    else if (result == 0 && strcmp(lpszDeviceClass, "comm/datamodem"))
        result = LINEERR_INVALDEVICECLASS;
    else if (result == 0 && lpDeviceID->dwTotalSize < sizeof *lpDeviceID)
        result = LINEERR_STRUCTURETOOSMALL;
    else if (result == 0) {
        /* A HANDLE-sized hComm, then the device name; hComm only for a connected call. */
        const char *name = devices[line->device].path;
        DWORD total = lpDeviceID->dwTotalSize, size = (DWORD)(sizeof(void *) + strlen(name) + 1);
        memset(lpDeviceID, 0, sizeof *lpDeviceID);
        lpDeviceID->dwTotalSize = total;
        lpDeviceID->dwNeededSize = lpDeviceID->dwUsedSize = sizeof *lpDeviceID + size;
        lpDeviceID->dwStringFormat = STRINGFORMAT_BINARY;
        if (total < lpDeviceID->dwNeededSize)
            lpDeviceID->dwUsedSize = sizeof *lpDeviceID;
        else {
            intptr_t comm = 0;
            if (call && call->state == LINECALLSTATE_CONNECTED && !call->dialing && call->fd >= 0)
                comm = dup(call->fd);
            if (comm < 0)
                comm = 0;
            lpDeviceID->dwStringSize = size;
            lpDeviceID->dwStringOffset = sizeof *lpDeviceID;
            memcpy((char *)lpDeviceID + sizeof *lpDeviceID, &comm, sizeof comm);
            memcpy((char *)lpDeviceID + sizeof *lpDeviceID + sizeof comm, name, strlen(name) + 1);
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}
