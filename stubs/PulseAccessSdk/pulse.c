/* Stand-in for PulseAccessSdk.dll, the native library that talks to a docked digital pen (a device
 * not had here): a plain replacement so the project's code can run here. It simulates one pen in the
 * dock (handle 1) with a serial, firmware version, penlets, Paper Replay sessions on notebooks, crash
 * text and a wedding ring, answers each call from that state and changes it as the pen would.
 * Searches, DFU detach/download, penlet install/uninstall, data transfers and LSP replies run on a
 * thread of its own, which ends when it has nothing left to deliver, and report through the
 * registered Cdecl callbacks, in order.
 * Files: a penlet file's first line is its class name; a firmware file's first line is its version;
 * change lists, penlet data and the debug RAM list are written as text from the pen's state. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

enum { EV_ATTACHED, EV_DETACHED, EV_STATE, EV_FIND_COMPLETED, EV_THREAD_ENTER, EV_THREAD_STATUS, EV_THREAD_EXIT };
enum { ST_NORMAL, ST_DFU };
enum { PA_NONE, PA_INSTALL_PENLET, PA_REFLASH_PEN, PA_GET_CHANGELIST, PA_GET_PENDATA, PA_DFU_DOWNLOAD };
enum { EXIT_OK, EXIT_FAILED };
#define ERR_NOT_FOUND 2
#define ERR_HANDLE 6
#define ERR_BAD 87
#define PEN 1
#define CRASH_PROPERTY 32769
#define PR_CLASS "com.pen.paperreplay.PaperReplay"

typedef struct { int eventType, penHandle, penState, size, penAction, penActionExit; } PenEventInfo;
typedef int (*PenEventCb)(PenEventInfo *);
typedef void (*LspCb)(const char *, int, void *);
typedef struct { char ClassName[64], PenletName[64], FullPath[260]; } PenletData;
typedef struct { char FirmwareVersion[32]; } VersionData;
typedef struct { char cls[64], name[64], path[260]; unsigned long long changed; } Penlet;
typedef struct { char id[64], doc[64]; unsigned long long changed; } Session;

static struct {
    int present, announced, state, notify, obex, fslocked, npenlets, nsessions, nnotebooks;
    unsigned long long serial, clock;
    char firmware[32], crash[256], notebooks[8][64];
    unsigned char ring[16];
    Penlet penlets[16];
    Session sessions[32];
} pen = {
    1, 0, ST_NORMAL, 0, 0, 0, 2, 3, 2, 2814750123456ULL, 1000, "2.3.4",
    "data abort at 0x0801F2C4 in Paper Replay",
    { "0a1b2c3d-0000-4000-8000-000000000001", "0a1b2c3d-0000-4000-8000-000000000002" }, { 0 },
    { { PR_CLASS, "Paper Replay", "/penlets/PaperReplay.jar", 1000 },
      { "com.pen.settings.Settings", "Settings", "/penlets/Settings.jar", 1000 } },
    { { "S1", "0a1b2c3d-0000-4000-8000-000000000001", 1000 }, { "S2", "0a1b2c3d-0000-4000-8000-000000000001", 1000 },
      { "S3", "0a1b2c3d-0000-4000-8000-000000000002", 1000 } }
};

typedef struct Job {
    void (*run)(struct Job *);
    char text[512], cls[64];
    unsigned long long since;
    LspCb lsp;
    void *user;
    struct Job *next;
} Job;

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cv = PTHREAD_COND_INITIALIZER;
static Job *head, *tail;
static int worker;
static PenEventCb callback;

static void *work(void *unused)
{
    for (;;) {
        pthread_mutex_lock(&mu);
        while (head == NULL) {
            struct timespec until;
            clock_gettime(CLOCK_REALTIME, &until);
            until.tv_sec += 1;
            if (pthread_cond_timedwait(&cv, &mu, &until) != 0 && head == NULL) {
                /* nothing left to deliver: end, so that the host can exit; post() starts a new thread */
                worker = 0;
                pthread_mutex_unlock(&mu);
                return unused;
            }
        }
        Job *j = head;
        head = j->next;
        if (head == NULL)
            tail = NULL;
        pthread_mutex_unlock(&mu);
        j->run(j);
        free(j);
    }
    return unused;
}

/* Queues a job for the pen's thread; called with mu held. */
static Job *post(void (*run)(Job *), const char *text, unsigned long long since)
{
    Job *j = calloc(1, sizeof(Job));
    j->run = run;
    j->since = since;
    if (text)
        snprintf(j->text, sizeof j->text, "%s", text);
    if (tail)
        tail->next = j;
    else
        head = j;
    tail = j;
    if (!worker) {
        pthread_t t;
        pthread_create(&t, NULL, work, NULL);
        pthread_detach(t);
        worker = 1;
    }
    pthread_cond_signal(&cv);
    return j;
}

static void emit(int type, int state, int size, int action, int exitType)
{
    PenEventInfo e = { type, PEN, state, size, action, exitType };
    pthread_mutex_lock(&mu);
    PenEventCb cb = callback;
    pthread_mutex_unlock(&mu);
    if (cb)
        cb(&e);
}

/* The pen leaves the bus and comes back in the given state; with device notification on, its arrival is reported. */
static void reattach(int oldState, int newState, const char *firmware)
{
    pthread_mutex_lock(&mu);
    pen.present = pen.announced = 0;
    pthread_mutex_unlock(&mu);
    emit(EV_DETACHED, oldState, 0, PA_NONE, EXIT_OK);
    usleep(100000);
    pthread_mutex_lock(&mu);
    if (firmware)
        snprintf(pen.firmware, sizeof pen.firmware, "%s", firmware);
    pen.state = newState;
    pen.fslocked = pen.obex = 0;
    pen.present = 1;
    int announce = pen.announced = pen.notify;
    pthread_mutex_unlock(&mu);
    if (announce)
        emit(EV_ATTACHED, newState, 0, PA_NONE, EXIT_OK);
}

static int valid(int h) { return h == PEN && pen.present; }
static int normal(int h) { return valid(h) && pen.state == ST_NORMAL; }

static Penlet *find_penlet(const char *name)
{
    for (int i = 0; i < pen.npenlets; i++)
        if (!strcmp(pen.penlets[i].cls, name) || !strcmp(pen.penlets[i].name, name))
            return &pen.penlets[i];
    return NULL;
}

static int find_notebook(const char *guid)
{
    for (int i = 0; i < pen.nnotebooks; i++)
        if (!strcasecmp(pen.notebooks[i], guid))
            return i;
    return -1;
}

/* Reads a file's first line into line; returns the file's size or -1. */
static long first_line(const char *path, char *line, int len)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return -1;
    line[0] = 0;
    if (fgets(line, len, f))
        line[strcspn(line, "\r\n")] = 0;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fclose(f);
    return size;
}

static void job_find(Job *j)
{
    pthread_mutex_lock(&mu);
    int announce = pen.present && !pen.announced, state = pen.state;
    pen.announced |= announce;
    pthread_mutex_unlock(&mu);
    if (announce)
        emit(EV_ATTACHED, state, 0, PA_NONE, EXIT_OK);
    emit(EV_FIND_COMPLETED, state, 0, PA_NONE, EXIT_OK);
}

static void job_detach(Job *j)
{
    usleep(100000);
    reattach(ST_NORMAL, ST_DFU, NULL);
}

static void job_download(Job *j)
{
    char version[64];
    long size = first_line(j->text, version, sizeof version);
    int good = size > 0 && version[0] && strlen(version) < sizeof pen.firmware;
    emit(EV_THREAD_ENTER, ST_DFU, (int)size, PA_DFU_DOWNLOAD, EXIT_OK);
    emit(EV_THREAD_STATUS, ST_DFU, (int)(size / 2), PA_DFU_DOWNLOAD, EXIT_OK);
    emit(EV_THREAD_STATUS, ST_DFU, (int)size, PA_DFU_DOWNLOAD, EXIT_OK);
    emit(EV_THREAD_EXIT, ST_DFU, (int)size, PA_DFU_DOWNLOAD, good ? EXIT_OK : EXIT_FAILED);
    if (good)
        reattach(ST_DFU, ST_NORMAL, version);
}

static void job_install(Job *j)
{
    char cls[64];
    long size = first_line(j->text, cls, sizeof cls);
    emit(EV_THREAD_ENTER, ST_NORMAL, (int)size, PA_INSTALL_PENLET, EXIT_OK);
    emit(EV_THREAD_STATUS, ST_NORMAL, (int)size, PA_INSTALL_PENLET, EXIT_OK);
    pthread_mutex_lock(&mu);
    Penlet *p = cls[0] ? find_penlet(cls) : NULL;
    if (cls[0] && !p && pen.npenlets < 16)
        p = &pen.penlets[pen.npenlets++];
    if (p) {
        const char *base = strrchr(j->text, '/') ? strrchr(j->text, '/') + 1 : j->text;
        snprintf(p->cls, sizeof p->cls, "%s", cls);
        snprintf(p->path, sizeof p->path, "/penlets/%.200s", base);
        snprintf(p->name, sizeof p->name, "%.*s", (int)strcspn(base, "."), base);
        p->changed = ++pen.clock;
    }
    pthread_mutex_unlock(&mu);
    emit(EV_THREAD_EXIT, ST_NORMAL, (int)size, PA_INSTALL_PENLET, p ? EXIT_OK : EXIT_FAILED);
}

static void job_uninstall(Job *j)
{
    emit(EV_THREAD_ENTER, ST_NORMAL, 0, PA_REFLASH_PEN, EXIT_OK);
    pthread_mutex_lock(&mu);
    Penlet *p = find_penlet(j->text);
    if (p) {
        memmove(p, p + 1, (char *)&pen.penlets[--pen.npenlets] - (char *)p);
        pen.clock++;
    }
    pthread_mutex_unlock(&mu);
    emit(EV_THREAD_EXIT, ST_NORMAL, 0, PA_REFLASH_PEN, p ? EXIT_OK : EXIT_FAILED);
}

/* Writes the items changed after since: all penlets and sessions (change list) or one penlet's sessions. */
static void job_write(Job *j)
{
    const char *cls = j->cls;
    FILE *f = fopen(j->text, "w");
    pthread_mutex_lock(&mu);
    if (f && !cls[0]) {
        fprintf(f, "<changelist pen=\"%llu\" since=\"%llu\" time=\"%llu\">\n", pen.serial, j->since, pen.clock);
        for (int i = 0; i < pen.npenlets; i++)
            if (pen.penlets[i].changed > j->since)
                fprintf(f, "  <penlet class=\"%s\" name=\"%s\" path=\"%s\"/>\n", pen.penlets[i].cls, pen.penlets[i].name, pen.penlets[i].path);
    } else if (f)
        fprintf(f, "<pendata pen=\"%llu\" class=\"%s\" since=\"%llu\" time=\"%llu\">\n", pen.serial, cls, j->since, pen.clock);
    for (int i = 0; f && i < pen.nsessions && (!cls[0] || !strcmp(cls, PR_CLASS)); i++)
        if (pen.sessions[i].changed > j->since)
            fprintf(f, "  <session id=\"%s\" doc=\"%s\"/>\n", pen.sessions[i].id, pen.sessions[i].doc);
    pthread_mutex_unlock(&mu);
    if (f)
        fprintf(f, cls[0] ? "</pendata>\n" : "</changelist>\n");
    int ok = f && !fclose(f);
    emit(EV_THREAD_EXIT, ST_NORMAL, 0, cls[0] ? PA_GET_PENDATA : PA_GET_CHANGELIST, ok ? EXIT_OK : EXIT_FAILED);
}

static void job_lsp(Job *j)
{
    j->lsp(j->text, (int)strlen(j->text), j->user);
}

/* Value of key=... in an LSP command of the form cmd?key=value?key=value. */
static const char *param(const char *cmd, const char *key, char *out, int len)
{
    const char *p = strstr(cmd, key);
    out[0] = 0;
    if (p && p[-1] == '?' && p[strlen(key)] == '=')
        snprintf(out, len, "%.*s", (int)strcspn(p + strlen(key) + 1, "?"), p + strlen(key) + 1);
    return out;
}

static void delete_session(int i)
{
    memmove(&pen.sessions[i], &pen.sessions[i + 1], (pen.nsessions - i - 1) * sizeof(Session));
    pen.nsessions--;
    pen.clock++;
}

/* Runs one LSP command on the pen; fills reply, returns 0 or an error. Called with mu held. */
static int lsp(const char *target, const char *cmd, char *reply, int len)
{
    char v[64], del[8];
    Penlet *p = find_penlet(target);
    int nb = find_notebook(target), i;
    snprintf(reply, len, "<ok/>");
    if (nb >= 0 && !strcmp(cmd, "retire")) {
        memmove(pen.notebooks[nb], pen.notebooks[nb + 1], (pen.nnotebooks - nb - 1) * 64);
        pen.nnotebooks--;
        pen.clock++;
        return 0;
    }
    if (!p || strcmp(p->cls, PR_CLASS))
        return ERR_NOT_FOUND;
    if (!strcmp(cmd, "listSessions")) {
        int n = snprintf(reply, len, "<sessions>");
        for (i = 0; i < pen.nsessions; i++)
            n += snprintf(reply + n, len - n, "%s%s", i ? "," : "", pen.sessions[i].id);
        snprintf(reply + n, len - n, "</sessions>");
        return 0;
    }
    if (!strncmp(cmd, "deleteSession?", 14)) {
        param(cmd, "sessionId", v, sizeof v);
        for (i = 0; i < pen.nsessions && strcmp(pen.sessions[i].id, v); i++)
            ;
        if (i == pen.nsessions)
            return ERR_NOT_FOUND;
        delete_session(i);
        return 0;
    }
    if (!strncmp(cmd, "retire?", 7)) {
        if (find_notebook(param(cmd, "docId", v, sizeof v)) < 0)
            return ERR_NOT_FOUND;
        if (!strcmp(param(cmd, "deleteSession", del, sizeof del), "true"))
            for (i = pen.nsessions - 1; i >= 0; i--)
                if (!strcasecmp(pen.sessions[i].doc, v))
                    delete_session(i);
        return 0;
    }
    return ERR_BAD;
}

int pcLibraryInit(int noOBEXConnect) { return 1; }

int pcRegisterEventCallback(PenEventCb cb)
{
    pthread_mutex_lock(&mu);
    callback = cb;
    pthread_mutex_unlock(&mu);
    return 0;
}

int pcSetupDeviceNotification(int hideWindow) { pen.notify = 1; return 1; }
int pcUnSetupDeviceNotification(void) { pen.notify = 0; return 1; }

int pcFindPulse(void)
{
    pthread_mutex_lock(&mu);
    post(job_find, NULL, 0);
    pthread_mutex_unlock(&mu);
    return 1;
}

int pcGetPenCount(void) { return pen.present; }
unsigned long long pcGetPenId(int h) { return valid(h) ? pen.serial : 0; }

int pcGetVersionInfo(int h, VersionData *v)
{
    if (!valid(h))
        return ERR_HANDLE;
    snprintf(v->FirmwareVersion, sizeof v->FirmwareVersion, "%s", pen.firmware);
    return 0;
}

int pcGetPenletCount(int h, int *count)
{
    if (!valid(h))
        return ERR_HANDLE;
    *count = pen.state == ST_DFU ? 65535 : pen.npenlets;
    return 0;
}

int pcGetPenletItem(int h, int index, PenletData *d)
{
    int rc = !normal(h) ? ERR_HANDLE : index < 0 || index >= pen.npenlets ? ERR_BAD : 0;
    pthread_mutex_lock(&mu);
    if (!rc) {
        snprintf(d->ClassName, sizeof d->ClassName, "%s", pen.penlets[index].cls);
        snprintf(d->PenletName, sizeof d->PenletName, "%s", pen.penlets[index].name);
        snprintf(d->FullPath, sizeof d->FullPath, "%s", pen.penlets[index].path);
    }
    pthread_mutex_unlock(&mu);
    return rc;
}

int pcStartObex(int h) { if (!normal(h)) return ERR_HANDLE; pen.obex = 1; return 0; }
int pcStopObex(int h) { if (!normal(h)) return ERR_HANDLE; pen.obex = 0; return 0; }

int pcPenCommand(int h, const char *cmd)
{
    if (!normal(h))
        return ERR_HANDLE;
    pthread_mutex_lock(&mu);
    int rc = 0;
    if (!strcmp(cmd, "masterreset")) {
        pen.nsessions = pen.nnotebooks = 0;
        pen.crash[0] = 0;
        memset(pen.ring, 0, sizeof pen.ring);
        pen.clock++;
    } else if (!strcmp(cmd, "flushandlockfs"))
        pen.fslocked = 1;
    else
        rc = ERR_BAD;
    pthread_mutex_unlock(&mu);
    return rc;
}

int pcDfuDetach(int h, int argusMode)
{
    if (!normal(h))
        return ERR_HANDLE;
    pthread_mutex_lock(&mu);
    post(job_detach, NULL, 0);
    pthread_mutex_unlock(&mu);
    return 0;
}

int pcDfuDownload(int h, const char *file)
{
    if (!valid(h) || pen.state != ST_DFU)
        return ERR_HANDLE;
    pthread_mutex_lock(&mu);
    post(job_download, file, 0);
    pthread_mutex_unlock(&mu);
    return 0;
}

int pcInstallPenlet(int h, const char *path, int timeout)
{
    if (!normal(h))
        return ERR_HANDLE;
    if (access(path, R_OK))
        return ERR_NOT_FOUND;
    pthread_mutex_lock(&mu);
    post(job_install, path, 0);
    pthread_mutex_unlock(&mu);
    return 0;
}

int pcUninstallPenlet(int h, PenletData *d)
{
    if (!normal(h))
        return ERR_HANDLE;
    pthread_mutex_lock(&mu);
    int rc = find_penlet(d->ClassName) ? (post(job_uninstall, d->ClassName, 0), 0) : ERR_NOT_FOUND;
    pthread_mutex_unlock(&mu);
    return rc;
}

/* Queues a file write of the change list (no class) or of one penlet's data. */
static int transfer(int h, const char *cls, unsigned long long *time, const char *file)
{
    if (!normal(h))
        return ERR_HANDLE;
    pthread_mutex_lock(&mu);
    int rc = cls[0] && !find_penlet(cls) ? ERR_NOT_FOUND : 0;
    if (!rc) {
        snprintf(post(job_write, file, *time)->cls, 64, "%s", cls);
        *time = pen.clock;
    }
    pthread_mutex_unlock(&mu);
    return rc;
}

int pcGetChangeList(int h, unsigned long long *time, const char *file) { return transfer(h, "", time, file); }
int pcGetPenData(int h, const char *cls, unsigned long long *time, const char *file) { return transfer(h, cls, time, file); }

int pcLSPCommand(int h, const char *target, const char *cmd, LspCb cb, void *user)
{
    char reply[512];
    if (!normal(h))
        return ERR_HANDLE;
    pthread_mutex_lock(&mu);
    int rc = lsp(target, cmd, reply, sizeof reply);
    if (!rc) {
        Job *j = post(job_lsp, reply, 0);
        j->lsp = cb;
        j->user = user;
    }
    pthread_mutex_unlock(&mu);
    return rc;
}

int pcGetPenProperty(int h, int property, char *store, int storeSize, int *size)
{
    if (!normal(h))
        return ERR_HANDLE;
    if (property != CRASH_PROPERTY)
        return ERR_BAD;
    pthread_mutex_lock(&mu);
    snprintf(store, storeSize, "%s", pen.crash);
    *size = (int)strlen(pen.crash);
    pthread_mutex_unlock(&mu);
    return 0;
}

int pcSetPenProperty(int h, int property, const char *value, int size)
{
    if (!normal(h))
        return ERR_HANDLE;
    if (property != CRASH_PROPERTY)
        return ERR_BAD;
    pthread_mutex_lock(&mu);
    snprintf(pen.crash, sizeof pen.crash, "%.*s", value ? size : 0, value ? value : "");
    pthread_mutex_unlock(&mu);
    return 0;
}

int pcGetDebugRamList(int h, const char *file)
{
    if (!normal(h))
        return ERR_HANDLE;
    FILE *f = fopen(file, "w");
    if (!f)
        return ERR_NOT_FOUND;
    pthread_mutex_lock(&mu);
    fprintf(f, "pen %llu firmware %s\ncrash: %s\npenlets:", pen.serial, pen.firmware, pen.crash);
    for (int i = 0; i < pen.npenlets; i++)
        fprintf(f, " %s", pen.penlets[i].path);
    pthread_mutex_unlock(&mu);
    fprintf(f, "\n");
    return fclose(f) ? ERR_BAD : 0;
}

int pcSetWeddingRing(int h, const unsigned char *ring)
{
    if (!normal(h))
        return ERR_HANDLE;
    memcpy(pen.ring, ring, sizeof pen.ring);
    return 0;
}

int pcGetWeddingRing(int h, unsigned char *ring)
{
    if (!normal(h))
        return ERR_HANDLE;
    memcpy(ring, pen.ring, sizeof pen.ring);
    return 0;
}

int pcVersion(void *info, char *ver, int len)
{
    snprintf(ver, len, "2.1.0");
    return 0;
}
