/*
 * Stand-in for the native pen-document libraries afpdocument_win32_dyn.dll and
 * afplicense_win32_dyn.dll (this one library is built under both names): a plain replacement so
 * the project's code can run here. It holds only the entry points GARTATRO.Desktop.AFDDB reaches
 * (no printing) and does their work on its own document format:
 *
 * A document is a zip (libzip; Stored or Deflate entries) of plain text files, '#' = comment line:
 *   document.txt          info: title= author= owner= guid= targeturi= backgrounds= filetype=
 *                         infoversion= afdversion= patternfile= pagestart=PA pagestop=PA copies=
 *                         currentcopy= reservedpages=
 *   pages/<p>/page.txt    template p (0,1,2...): width= height= pattern=0|1 [base= area= gfx=]
 *                         (defaults base=pages/<p>/ area=page.area gfx=page.gfx)
 *   <base><area>          areas "<shapeId> <type> x,y x,y ..." (type point|line|rect|ellipse|
 *                         polygon|polyline|stroke or LSShape.ShapeType number; rect = left,top right,bottom)
 *   <base><gfx>           graphics "<type> x= y= w= h= area= page= file= thickness= msgtype="
 *                         (type = GraphicsElementType name without GFX_, or its number)
 *   <base>page<suffix>    template properties "<id>=<value>"; <base>copy<c><suffix> for copy c
 *   pendata.txt           "T <PA> <penId> <startMs> [type]" then its strokes
 *                         "S <offsetMs> x,y[,force[,azimuth]] ..."
 *   licenses/<uniqueId>   licence: version= uniqueid= parent= type= category= name= owner= info=
 *                         userid= sublevel= width= height= pagesleft= pagesperbook= allocated=
 *                         permissions=a,b created=YYYYMMDD expires=YYYYMMDD guid= ranges=s-e:left,...
 *   userdata/...          user data; any other entry is kept and seen through the file functions.
 * PA: number or dotted a.b.c.d (a<<40|b<<28|c<<12|d). With N templates, page p of copy c has
 * PA = pagestart + c*N + p. docSave writes the zip; docClose writes it too when pen data, user
 * data or properties were stored (009 closes after merging without saving).
 * Errors: NULL or -1 (FALSE for BOOL) with errno set. Strings returned belong to the library
 * (fileGetFileName, pcGetReferencetoProperty, pcPropertyIteratorGetNextProperty), except the one
 * pcRemoveProperty hands over (malloc'ed). Also for 007's own calls: shpGets, shpTransform,
 * acTransform (2x2 integer matrix read row by row: x' = ox + t00(x-ox) + t01(y-oy), y' likewise),
 * tGetType (the type as a string), gfxeCreateDotcode, gfxeSetData, gfxeGetDataSize.
 */
#define _GNU_SOURCE
#include <zip.h>
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <math.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef int BOOL;
typedef uint64_t u64;
#define ANY UINT64_MAX
enum { K_DOC = 0x41460001, K_PT, K_PI, K_INFO, K_FILE, K_FIT, K_CTX, K_AC, K_SHP, K_SIT, K_TL, K_T,
       K_TIT, K_PC, K_PIT, K_GC, K_GE, K_GIT, K_LIC };
#define IS(p, m) ((p) && *(const int *)(p) == (m))
#define CHECK(p, m, r) do { if (!IS(p, m)) { errno = EINVAL; return r; } } while (0)

/* ---------- small helpers ---------- */
typedef struct { char *p; size_t n, cap; } Buf;
static void bput(Buf *b, const char *fmt, ...) {
    va_list ap; va_start(ap, fmt); va_list aq; va_copy(aq, ap);
    int k = vsnprintf(NULL, 0, fmt, ap); va_end(ap);
    if (b->n + k + 1 > b->cap) { b->cap = (b->n + k + 1) * 2; b->p = realloc(b->p, b->cap); }
    vsnprintf(b->p + b->n, k + 1, fmt, aq); va_end(aq); b->n += k;
}
static char *cat(const char *a, const char *b, const char *c) {
    char *r; if (asprintf(&r, "%s%s%s", a ? a : "", b ? b : "", c ? c : "") < 0) return NULL; return r;
}
/* path inside a document: '/' separators, no leading "/", "./" or trailing '/' */
static char *norm(const char *s) {
    char *r = malloc(strlen(s ? s : "") + 1), *o = r;
    for (; s && *s; s++) {
        char ch = *s == '\\' ? '/' : *s;
        if (ch == '/' && (o == r || o[-1] == '/')) continue;
        if (ch == '.' && (o == r || o[-1] == '/') && (s[1] == '/' || s[1] == '\\' || !s[1])) continue;
        *o++ = ch;
    }
    while (o > r && o[-1] == '/') o--;
    *o = 0; return r;
}
/* value of "key=" at the start of a line, malloc'ed, or NULL */
static char *kv(const char *text, const char *key) {
    size_t kl = strlen(key);
    for (const char *l = text; l && *l; l = strchr(l, '\n'), l = l ? l + 1 : NULL) {
        while (*l == ' ' || *l == '\t') l++;
        if (!strncmp(l, key, kl) && l[kl] == '=') {
            const char *v = l + kl + 1, *e = v + strcspn(v, "\r\n");
            return strndup(v, e - v);
        }
    }
    return NULL;
}
static u64 pa_parse(const char *s) {
    if (!s) return 0;
    if (!strchr(s, '.')) return strtoull(s, NULL, 0);
    int n = 1; for (const char *q = s; *q; q++) n += *q == '.';
    u64 a = 0; int i = 0;
    for (const char *q = s; i < n; i++) {
        a |= strtoull(q, (char **)&q, 10); if (*q == '.') q++;
        if (i < n - 1) a <<= ((i == 2 && n == 5) || (i == 1 && n == 4)) ? 16 : 12;
    }
    return a;
}
static u64 kvu(const char *text, const char *key, u64 def) {
    char *v = kv(text, key); u64 r = v && *v ? pa_parse(v) : def; free(v); return r;
}
static int kvi(const char *text, const char *key, int def) {
    char *v = kv(text, key); int r = v && *v ? (int)strtol(v, NULL, 0) : def; free(v); return r;
}
static char *kvs(const char *text, const char *key, const char *def) {
    char *v = kv(text, key); return v ? v : strdup(def);
}
static BOOL put_str(char *buf, int size, const char *s) {
    if (!buf || size <= 0) { errno = EINVAL; return 0; }
    size_t n = strlen(s ? s : "");
    if (n >= (size_t)size) { memcpy(buf, s, size - 1); buf[size - 1] = 0; errno = ERANGE; return 0; }
    memcpy(buf, s ? s : "", n + 1); return 1;
}
static int pack_date(int ymd) { return ((ymd / 10000) << 16) | (((ymd / 100) % 100) << 8) | (ymd % 100); }

/* ---------- file tree and zip ---------- */
typedef struct { char *name, *data; size_t len; } Entry;
typedef struct { Entry *e; int n, cap; } Tree;
static Entry *t_find(Tree *t, const char *name) {
    for (int i = 0; i < t->n; i++) if (!strcmp(t->e[i].name, name)) return &t->e[i];
    return NULL;
}
/* a text entry (a UTF-8 byte order mark skipped) */
static const char *t_text(Tree *t, const char *name) {
    Entry *e = t_find(t, name); if (!e) return NULL;
    return e->len >= 3 && !memcmp(e->data, "\xEF\xBB\xBF", 3) ? e->data + 3 : e->data;
}
/* takes data (malloc'ed, len+1 bytes, NUL at len) */
static void t_put_own(Tree *t, const char *name, char *data, size_t len) {
    Entry *e = t_find(t, name);
    if (!e) {
        if (t->n == t->cap) { t->cap = t->cap ? t->cap * 2 : 16; t->e = realloc(t->e, t->cap * sizeof(Entry)); }
        e = &t->e[t->n++]; e->name = strdup(name); e->data = NULL;
    }
    free(e->data); e->data = data; e->len = len;
}
static void t_put(Tree *t, const char *name, const char *data, size_t len) {
    char *d = malloc(len + 1); memcpy(d, data, len); d[len] = 0; t_put_own(t, name, d, len);
}
static int t_isdir(Tree *t, const char *p) {
    size_t l = strlen(p); if (!l) return 1;
    for (int i = 0; i < t->n; i++) if (!strncmp(t->e[i].name, p, l) && t->e[i].name[l] == '/') return 1;
    return 0;
}
static void t_free(Tree *t) {
    for (int i = 0; i < t->n; i++) { free(t->e[i].name); free(t->e[i].data); }
    free(t->e); memset(t, 0, sizeof *t);
}
static int zip_errno(int code, int sys) {
    return sys ? sys : code == ZIP_ER_NOENT ? ENOENT : code == ZIP_ER_NOZIP || code == ZIP_ER_INCONS ? EILSEQ : EIO;
}
static int zip_load(const char *path, Tree *t) {
    int err; zip_t *z = zip_open(path, ZIP_RDONLY, &err);
    if (!z) { zip_error_t ze; zip_error_init_with_code(&ze, err); errno = zip_errno(err, zip_error_code_system(&ze)); zip_error_fini(&ze); return -1; }
    zip_int64_t n = zip_get_num_entries(z, 0);
    for (zip_int64_t i = 0; i < n; i++) {
        zip_stat_t st; zip_file_t *f;
        if (zip_stat_index(z, i, 0, &st) || !st.name || !*st.name || st.name[strlen(st.name) - 1] == '/') continue;
        if (!(f = zip_fopen_index(z, i, 0))) continue;
        char *d = malloc(st.size + 1); zip_int64_t k = zip_fread(f, d, st.size); zip_fclose(f);
        if (k < 0) k = 0;
        d[k] = 0; char *nm = norm(st.name); t_put_own(t, nm, d, k); free(nm);
    }
    zip_discard(z); return 0;
}
static int zip_store(const char *path, Tree *t) {
    int err; char *tmp = cat(path, ".part", NULL);
    zip_t *z = zip_open(tmp, ZIP_CREATE | ZIP_TRUNCATE, &err);
    if (!z) { zip_error_t ze; zip_error_init_with_code(&ze, err); errno = zip_errno(err, zip_error_code_system(&ze)); zip_error_fini(&ze); free(tmp); return -1; }
    for (int i = 0; i < t->n; i++) {
        zip_source_t *s = zip_source_buffer(z, t->e[i].data, t->e[i].len, 0);
        if (!s || zip_file_add(z, t->e[i].name, s, ZIP_FL_OVERWRITE) < 0) { zip_source_free(s); zip_discard(z); free(tmp); errno = EIO; return -1; }
    }
    int r = 0;
    if (zip_close(z)) { zip_error_t *ze = zip_get_error(z); r = zip_errno(zip_error_code_zip(ze), zip_error_code_system(ze)); zip_discard(z); }
    else if (rename(tmp, path)) r = errno;
    if (r) { unlink(tmp); errno = r; }
    free(tmp); return r ? -1 : 0;
}

/* ---------- document, info, templates ---------- */
enum { I_TITLE, I_AUTHOR, I_OWNER, I_GUID, I_URI, I_BG, I_FTYPE, I_IVER, I_AVER, I_PATTERN, NI };
static const char *ikeys[NI] = { "title", "author", "owner", "guid", "targeturi", "backgrounds", "filetype",
                                 "infoversion", "afdversion", "patternfile" };
typedef struct Doc Doc;
typedef struct { int magic; Tree t; char *path; int dirty; Doc *doc; } Ctx;
typedef struct { int magic; Doc *doc; char *s[NI]; u64 start, stop; int copies, cur, reserved, dirty; } Info;
typedef struct { int magic; Doc *doc; int page, w, h, pattern; char *base, *area, *gfx; } Tmpl;
struct Doc { int magic; Ctx ctx; Info info; Tmpl *tp; int ntp, refs, pinned; };

static void doc_templates(Doc *d) {
    char name[64];
    for (int i = 0; i < d->ntp; i++) { free(d->tp[i].base); free(d->tp[i].area); free(d->tp[i].gfx); }
    d->ntp = 0;
    for (int p = 0;; p++) {
        snprintf(name, sizeof name, "pages/%d/page.txt", p);
        const char *tx = t_text(&d->ctx.t, name); if (!tx) break;
        d->tp = realloc(d->tp, (p + 1) * sizeof(Tmpl));
        Tmpl *t = &d->tp[p]; t->magic = K_PT; t->doc = d; t->page = p;
        t->w = kvi(tx, "width", 0); t->h = kvi(tx, "height", 0); t->pattern = kvi(tx, "pattern", 0) != 0;
        char *b = kv(tx, "base");
        if (!b) asprintf(&b, "pages/%d/", p);
        else if (*b && b[strlen(b) - 1] != '/') { char *c = cat(b, "/", NULL); free(b); b = c; }
        t->base = b; t->area = kvs(tx, "area", "page.area"); t->gfx = kvs(tx, "gfx", "page.gfx");
        d->ntp = p + 1;
    }
}
static void doc_parse(Doc *d) {
    const char *tx = t_text(&d->ctx.t, "document.txt"); if (!tx) tx = "";
    Info *f = &d->info; f->magic = K_INFO; f->doc = d;
    for (int i = 0; i < NI; i++) { free(f->s[i]); f->s[i] = kvs(tx, ikeys[i], ""); }
    f->start = kvu(tx, "pagestart", 0); f->stop = kvu(tx, "pagestop", 0);
    f->copies = kvi(tx, "copies", 1); f->cur = kvi(tx, "currentcopy", 0); f->reserved = kvi(tx, "reservedpages", 0);
    doc_templates(d);
}
static void info_to_tree(Doc *d) {
    Buf b = { 0 }; Info *f = &d->info;
    for (int i = 0; i < NI; i++) bput(&b, "%s=%s\n", ikeys[i], f->s[i]);
    bput(&b, "pagestart=%llu\npagestop=%llu\ncopies=%d\ncurrentcopy=%d\nreservedpages=%d\n",
         (unsigned long long)f->start, (unsigned long long)f->stop, f->copies, f->cur, f->reserved);
    t_put_own(&d->ctx.t, "document.txt", b.p, b.n);
}
static Doc *doc_new(const char *path) {
    Doc *d = calloc(1, sizeof *d); d->magic = K_DOC; d->refs = 1;
    d->ctx.magic = K_CTX; d->ctx.doc = d; d->ctx.path = strdup(path); return d;
}
static void doc_free(Doc *d) {
    t_free(&d->ctx.t); free(d->ctx.path);
    for (int i = 0; i < NI; i++) free(d->info.s[i]);
    for (int i = 0; i < d->ntp; i++) { free(d->tp[i].base); free(d->tp[i].area); free(d->tp[i].gfx); }
    free(d->tp); d->magic = 0; free(d);
}
static void doc_unref(Doc *d) { if (--d->refs <= 0 && !d->pinned) doc_free(d); }
static int ncopies(Doc *d) { return d->info.copies < 1 ? 1 : d->info.copies; }
static u64 pa_of(Doc *d, int p, int c) { return d->info.start + (u64)c * d->ntp + p; }
static int pa_split(Doc *d, u64 pa, int *p, int *c) {
    if (!d->ntp || pa < d->info.start || pa - d->info.start >= (u64)d->ntp * ncopies(d)) { errno = EINVAL; return -1; }
    *p = (int)((pa - d->info.start) % d->ntp); *c = (int)((pa - d->info.start) / d->ntp); return 0;
}

void *docOpen(const char *path, int type) {
    (void)type; if (!path) { errno = EINVAL; return NULL; }
    Doc *d = doc_new(path);
    if (zip_load(path, &d->ctx.t) < 0) { int e = errno; doc_free(d); errno = e; return NULL; }
    doc_parse(d); return d;
}
void *docCreateNewDoc(const char *path, int type) {
    (void)type; if (!path) { errno = EINVAL; return NULL; }
    Doc *d = doc_new(path); doc_parse(d);
    free(d->info.s[I_FTYPE]); d->info.s[I_FTYPE] = strdup("afd");
    free(d->info.s[I_AVER]); d->info.s[I_AVER] = strdup("1.0");
    free(d->info.s[I_IVER]); d->info.s[I_IVER] = strdup("1.0");
    info_to_tree(d);
    if (zip_store(path, &d->ctx.t) < 0) { int e = errno; doc_free(d); errno = e; return NULL; }
    return d;
}
int docSave(Doc *d) {
    CHECK(d, K_DOC, -1);
    info_to_tree(d);
    if (zip_store(d->ctx.path, &d->ctx.t) < 0) return -1;
    d->ctx.dirty = d->info.dirty = 0; return 0;
}
BOOL docClose(Doc **pd) {
    if (!pd) { errno = EINVAL; return 0; }
    Doc *d = *pd; *pd = NULL; CHECK(d, K_DOC, 0);
    int r = d->ctx.dirty ? zip_store(d->ctx.path, &d->ctx.t) : 0;
    d->ctx.dirty = 0; doc_unref(d); return r == 0;
}
void *docGetReferenceToAFD(Doc *d) { CHECK(d, K_DOC, NULL); d->pinned = 1; return d; }
void *docGetReferenceToInfo(Doc *d) { CHECK(d, K_DOC, NULL); d->pinned = 1; return &d->info; }
void *docGetReferenceToPageTemplate(Doc *d, int n) {
    CHECK(d, K_DOC, NULL);
    if (n < 0 || n >= d->ntp) { errno = EINVAL; return NULL; }
    d->pinned = 1; return &d->tp[n];
}
int docGetNumberOfPageTemplates(Doc *d) { CHECK(d, K_DOC, -1); return d->ntp; }
int docGetNumberOfCopies(Doc *d) { CHECK(d, K_DOC, -1); return ncopies(d); }
int docGetReservedPatternPages(Doc *d) { CHECK(d, K_DOC, -1); return d->info.reserved; }
int docGetPageSizeBoundingBox(Doc *d, int *w, int *h) {
    CHECK(d, K_DOC, -1);
    int mw = 0, mh = 0;
    for (int i = 0; i < d->ntp; i++) { if (d->tp[i].w > mw) mw = d->tp[i].w; if (d->tp[i].h > mh) mh = d->tp[i].h; }
    if (w) *w = mw;
    if (h) *h = mh;
    return 0;
}
int docGetPageNumberFromPA(Doc *d, u64 pa, int *page, int *copy) {
    CHECK(d, K_DOC, -1);
    int p, c; if (pa_split(d, pa, &p, &c)) return -1;
    if (page) *page = p;
    if (copy) *copy = c;
    return 0;
}
BOOL docGetPatternFilename(Doc *d, char *buf, int size) { CHECK(d, K_DOC, 0); return put_str(buf, size, d->info.s[I_PATTERN]); }

/* document info */
static BOOL di_get(Info *f, int i, char *buf, int size) { CHECK(f, K_INFO, 0); return put_str(buf, size, f->s[i]); }
static BOOL di_set(Info *f, int i, const char *v) { CHECK(f, K_INFO, 0); free(f->s[i]); f->s[i] = strdup(v ? v : ""); f->dirty = 1; return 1; }
#define DI_STR(Name, I) \
    BOOL diGet##Name(Info *f, char *b, int n) { return di_get(f, I, b, n); } \
    BOOL diSet##Name(Info *f, const char *v) { return di_set(f, I, v); }
DI_STR(FileType, I_FTYPE) DI_STR(AFDVersion, I_AVER) DI_STR(InfoVersion, I_IVER) DI_STR(GUID, I_GUID)
DI_STR(TargetURI, I_URI) DI_STR(Owner, I_OWNER) DI_STR(Title, I_TITLE) DI_STR(Author, I_AUTHOR) DI_STR(Backgrounds, I_BG)
BOOL diIsDirty(Info *f) { CHECK(f, K_INFO, 0); return f->dirty; }
u64 diGetPageStart(Info *f) { CHECK(f, K_INFO, 0); return f->start; }
u64 diGetPageStop(Info *f) { CHECK(f, K_INFO, 0); return f->stop; }
int diGetCurrentCopy(Info *f) { CHECK(f, K_INFO, -1); return f->cur; }
int diGetTotalCopies(Info *f) { CHECK(f, K_INFO, -1); return f->copies; }
BOOL diSetPageStart(Info *f, u64 v) { CHECK(f, K_INFO, 0); f->start = v; return f->dirty = 1; }
BOOL diSetPageStop(Info *f, u64 v) { CHECK(f, K_INFO, 0); f->stop = v; return f->dirty = 1; }
BOOL diSetCurrentCopy(Info *f, int v) { CHECK(f, K_INFO, 0); f->cur = v; return f->dirty = 1; }
BOOL diSetTotalCopies(Info *f, int v) {
    CHECK(f, K_INFO, 0); if (v < 1) { errno = EINVAL; return 0; }
    f->copies = v; return f->dirty = 1;
}

/* page templates */
int ptGetWidth(Tmpl *t) { CHECK(t, K_PT, -1); return t->w; }
int ptGetHeight(Tmpl *t) { CHECK(t, K_PT, -1); return t->h; }
int ptGetPageNbr(Tmpl *t) { CHECK(t, K_PT, -1); return t->page; }
BOOL ptHasPattern(Tmpl *t) { CHECK(t, K_PT, 0); return t->pattern; }
BOOL ptGetBasePath(Tmpl *t, char *b, int n) { CHECK(t, K_PT, 0); return put_str(b, n, t->base); }
BOOL ptGetGfxFileName(Tmpl *t, char *b, int n) { CHECK(t, K_PT, 0); return put_str(b, n, t->gfx); }
/* absolute = the document file's path, then the path inside it */
static BOOL pt_abs(Tmpl *t, const char *f, char *b, int n) {
    CHECK(t, K_PT, 0);
    char *s; asprintf(&s, "%s/%s%s", t->doc->ctx.path, t->base, f);
    BOOL r = put_str(b, n, s); free(s); return r;
}
BOOL ptGetAbsoluteGfxFileName(Tmpl *t, char *b, int n) { return pt_abs(t, t ? t->gfx : NULL, b, n); }
BOOL ptGetAbsoluteAreaFileName(Tmpl *t, char *b, int n) { return pt_abs(t, t ? t->area : NULL, b, n); }

/* page instances */
typedef struct { int magic; Doc *doc; int page, copy; } PInst;
static PInst *pi_new(Doc *d, int p, int c) {
    PInst *pi = malloc(sizeof *pi); pi->magic = K_PI; pi->doc = d; pi->page = p; pi->copy = c; d->refs++; return pi;
}
void *docCreatePageInstance(Doc *d, int page, int copy) {
    CHECK(d, K_DOC, NULL);
    if (page < 0 || page >= d->ntp || copy < 0 || copy >= ncopies(d)) { errno = EINVAL; return NULL; }
    return pi_new(d, page, copy);
}
void *docCreatePageInstanceFromPA(Doc *d, u64 pa) {
    CHECK(d, K_DOC, NULL);
    int p, c; if (pa_split(d, pa, &p, &c)) return NULL;
    return pi_new(d, p, c);
}
void piDestroy(PInst **pp) {
    if (!pp || !IS(*pp, K_PI)) return;
    PInst *pi = *pp; *pp = NULL; pi->magic = 0; doc_unref(pi->doc); free(pi);
}
int piGetPageNbr(PInst *pi) { CHECK(pi, K_PI, -1); return pi->page; }
int piGetCopyNbr(PInst *pi) { CHECK(pi, K_PI, -1); return pi->copy; }
u64 piGetPageAddress(PInst *pi) { CHECK(pi, K_PI, 0); return pa_of(pi->doc, pi->page, pi->copy); }

/* ---------- shapes and area / stroke collections ---------- */
typedef struct { int x, y; short f; unsigned short d; } Vtx;
/* a stroke also keeps its pen, its transaction's start time, offset and type */
typedef struct { int magic, type, n; u64 id, pen, ttime; long long off; char ttype[16]; Vtx *v; } Shape;
typedef struct { int magic, strokes, n, cap; Shape **s; u64 base; } AC;
typedef struct { int magic; AC *ac; int i; } SIt;
enum { SHP_POINT, SHP_LINE, SHP_RECT, SHP_ELLIPSE, SHP_POLYGON, SHP_POLYLINE, SHP_STROKE, SHP_COMPOSITE };
static const char *snames[] = { "point", "line", "rect", "ellipse", "polygon", "polyline", "stroke" };

static Shape *shp_new(int type, int n) {
    Shape *s = calloc(1, sizeof *s); s->magic = K_SHP; s->type = type; s->n = n; s->v = calloc(n ? n : 1, sizeof(Vtx)); return s;
}
static Shape *shp_copy(const Shape *o) {
    Shape *s = malloc(sizeof *s); *s = *o; s->v = malloc((o->n ? o->n : 1) * sizeof(Vtx)); memcpy(s->v, o->v, o->n * sizeof(Vtx)); return s;
}
static void shp_free(Shape *s) { if (s) { s->magic = 0; free(s->v); free(s); } }
/* vertices "x,y[,f[,d]] ..." */
static Shape *shp_parse(int type, const char *p) {
    Shape *s = shp_new(type, 0); int cap = 0;
    for (;;) {
        while (*p == ' ' || *p == '\t') p++;
        if (!isdigit((unsigned char)*p) && *p != '-') break;
        Vtx v = { 0 }; char *e;
        v.x = strtol(p, &e, 10); if (*e != ',') break;
        v.y = strtol(e + 1, &e, 10);
        if (*e == ',') { v.f = (short)strtol(e + 1, &e, 10); if (*e == ',') v.d = (unsigned short)strtoul(e + 1, &e, 10); }
        if (s->n == cap) { cap = cap ? cap * 2 : 8; s->v = realloc(s->v, cap * sizeof(Vtx)); }
        s->v[s->n++] = v; p = e;
    }
    return s;
}
static AC *ac_new(int strokes) { AC *a = calloc(1, sizeof *a); a->magic = K_AC; a->strokes = strokes; return a; }
static void ac_add(AC *a, Shape *s) {
    if (a->n == a->cap) { a->cap = a->cap ? a->cap * 2 : 8; a->s = realloc(a->s, a->cap * sizeof(Shape *)); }
    a->s[a->n++] = s;
}
static void bbox(const Shape *s, int *l, int *t, int *r, int *b) {
    *l = *t = INT32_MAX; *r = *b = INT32_MIN;
    for (int i = 0; i < s->n; i++) {
        int x = s->v[i].x, y = s->v[i].y;
        *l = x < *l ? x : *l; *r = x > *r ? x : *r; *t = y < *t ? y : *t; *b = y > *b ? y : *b;
    }
}

void *shpCreatePoint(int x, int y) { Shape *s = shp_new(SHP_POINT, 1); s->v[0].x = x; s->v[0].y = y; return s; }
void *shpCreateRectangle(int l, int t, int r, int b) {
    Shape *s = shp_new(SHP_RECT, 2);
    s->v[0].x = l < r ? l : r; s->v[0].y = t < b ? t : b; s->v[1].x = l < r ? r : l; s->v[1].y = t < b ? b : t; return s;
}
int shpGetType(Shape *s) { CHECK(s, K_SHP, -1); return s->type; }
int shpGetNbrVertices(Shape *s) { CHECK(s, K_SHP, -1); return s->n; }
void shpGetXYFD(Shape *s, int i, unsigned short *x, unsigned short *y, short *f, unsigned short *d) {
    if (!IS(s, K_SHP) || i < 0 || i >= s->n) { errno = EINVAL; return; }
    *x = (unsigned short)s->v[i].x; *y = (unsigned short)s->v[i].y; *f = s->v[i].f; *d = s->v[i].d;
}
/* size: point 0, line/stroke/polyline length, rectangle/ellipse/polygon area */
int shpGetSize(Shape *s) {
    CHECK(s, K_SHP, -1);
    double a = 0;
    if (s->type == SHP_RECT || s->type == SHP_ELLIPSE) {
        int l, t, r, b; bbox(s, &l, &t, &r, &b);
        a = (double)(r - l) * (b - t); if (s->type == SHP_ELLIPSE) a *= M_PI / 4;
    } else if (s->type == SHP_POLYGON) {
        for (int i = 0; i < s->n; i++) { Vtx p = s->v[i], q = s->v[(i + 1) % s->n]; a += (double)p.x * q.y - (double)q.x * p.y; }
        a = fabs(a) / 2;
    } else for (int i = 1; i < s->n; i++) a += hypot(s->v[i].x - s->v[i - 1].x, s->v[i].y - s->v[i - 1].y);
    return (int)lround(a);
}
void *shpCreateBoundingBox(Shape *s) {
    CHECK(s, K_SHP, NULL); if (!s->n) { errno = EINVAL; return NULL; }
    int l, t, r, b; bbox(s, &l, &t, &r, &b); return shpCreateRectangle(l, t, r, b);
}
/* rectangle/ellipse: centre; polygon: area centroid; others: mean of the vertices */
void *shpCreateCenterOfMass(Shape *s) {
    CHECK(s, K_SHP, NULL); if (!s->n) { errno = EINVAL; return NULL; }
    double x = 0, y = 0, a = 0;
    if (s->type == SHP_POLYGON && s->n > 2) {
        for (int i = 0; i < s->n; i++) {
            Vtx p = s->v[i], q = s->v[(i + 1) % s->n]; double c = (double)p.x * q.y - (double)q.x * p.y;
            a += c; x += (p.x + q.x) * c; y += (p.y + q.y) * c;
        }
        if (a != 0) return shpCreatePoint((int)lround(x / (3 * a)), (int)lround(y / (3 * a)));
        x = y = 0;
    }
    if (s->type == SHP_RECT || s->type == SHP_ELLIPSE) {
        int l, t, r, b; bbox(s, &l, &t, &r, &b); return shpCreatePoint((l + r) / 2, (t + b) / 2);
    }
    for (int i = 0; i < s->n; i++) { x += s->v[i].x; y += s->v[i].y; }
    return shpCreatePoint((int)lround(x / s->n), (int)lround(y / s->n));
}

/* "<type> x,y x,y ..." into buf (as in an area file); returns buf */
char *shpGets(Shape *s, char *buf) {
    CHECK(s, K_SHP, NULL); if (!buf) { errno = EINVAL; return NULL; }
    int k = sprintf(buf, "%s", s->type >= 0 && s->type <= SHP_STROKE ? snames[s->type] : "composite");
    for (int i = 0; i < s->n; i++) k += sprintf(buf + k, " %d,%d", s->v[i].x, s->v[i].y);
    return buf;
}
BOOL shpTransform(Shape *s, short ox, short oy, const int t[2][2]) {
    CHECK(s, K_SHP, 0); if (!t) { errno = EINVAL; return 0; }
    for (int i = 0; i < s->n; i++) {
        int dx = s->v[i].x - ox, dy = s->v[i].y - oy;
        s->v[i].x = ox + t[0][0] * dx + t[0][1] * dy; s->v[i].y = oy + t[1][0] * dx + t[1][1] * dy;
    }
    return 1;
}

void acDestroy(AC **pa) {
    if (!pa || !IS(*pa, K_AC)) return;
    AC *a = *pa; *pa = NULL;
    for (int i = 0; i < a->n; i++) shp_free(a->s[i]);
    a->magic = 0; free(a->s); free(a);
}
int acGetNumberOfShapes(AC *a) { CHECK(a, K_AC, -1); return a->n; }
BOOL acTransform(AC *a, short ox, short oy, const int t[2][2]) {
    CHECK(a, K_AC, 0);
    for (int i = 0; i < a->n; i++) if (!shpTransform(a->s[i], ox, oy, t)) return 0;
    return 1;
}
void *acIteratorCreate(AC *a) { CHECK(a, K_AC, NULL); SIt *it = calloc(1, sizeof *it); it->magic = K_SIT; it->ac = a; return it; }
void acIteratorDestroy(SIt **pi) { if (pi && IS(*pi, K_SIT)) { (*pi)->magic = 0; free(*pi); *pi = NULL; } }
BOOL acIteratorEnd(SIt *it) { CHECK(it, K_SIT, 1); return it->i >= it->ac->n; }
void *acIteratorGetNextShape(SIt *it, u64 *id) {
    CHECK(it, K_SIT, NULL); if (it->i >= it->ac->n) { errno = ENOENT; return NULL; }
    Shape *s = it->ac->s[it->i++]; if (id) *id = s->id; return s;
}
/* time = stroke start relative to the earliest transaction of the collection */
void *acIteratorGetNextStroke(SIt *it, long long *time) {
    CHECK(it, K_SIT, NULL); if (it->i >= it->ac->n) { errno = ENOENT; return NULL; }
    Shape *s = it->ac->s[it->i++]; if (time) *time = (long long)(s->ttime - it->ac->base) + s->off; return s;
}
/* areas of aC met by shape: 1 = shape lies inside the area, 2 = area lies inside the shape, 3 = they cross
   (009 adds 1 for LSShape.EIntersectType: Internal1, Internal2, Clip); areas tested by their bounding box */
int acIntersect(AC *a, Shape *s, u64 *ids, int *types, int max) {
    CHECK(a, K_AC, -1); CHECK(s, K_SHP, -1);
    int k = 0, sl, st, sr, sb; if (!s->n) return 0;
    bbox(s, &sl, &st, &sr, &sb);
    for (int i = 0; i < a->n && k < max; i++) {
        Shape *o = a->s[i]; if (o == s || !o->n) continue;
        int l, t, r, b, in = 0, ty = 0; bbox(o, &l, &t, &r, &b);
        for (int j = 0; j < s->n; j++) in += s->v[j].x >= l && s->v[j].x <= r && s->v[j].y >= t && s->v[j].y <= b;
        if (in == s->n) ty = 1;
        else if (in) ty = 3;
        else if (l >= sl && r <= sr && t >= st && b <= sb) ty = 2;
        else if (l <= sr && r >= sl && t <= sb && b >= st) ty = 3;
        if (ty) { ids[k] = o->id; types[k++] = ty; }
    }
    return k;
}
void *ptLoadAreaCollection(Tmpl *t) {
    CHECK(t, K_PT, NULL);
    char *name = cat(t->base, t->area, NULL); const char *tx = t_text(&t->doc->ctx.t, name); free(name);
    if (!tx) { errno = ENOENT; return NULL; }
    AC *a = ac_new(0);
    for (const char *l = tx; l && *l; l = strchr(l, '\n'), l = l ? l + 1 : NULL) {
        char *e; while (*l == ' ' || *l == '\t') l++;
        if (*l == '#' || !isdigit((unsigned char)*l)) continue;
        u64 id = strtoull(l, &e, 0); while (*e == ' ' || *e == '\t') e++;
        int type = -1; size_t wl = strcspn(e, " \t\r\n");
        for (int i = 0; i < 7; i++) if (wl == strlen(snames[i]) && !strncasecmp(e, snames[i], wl)) type = i;
        if (type < 0 && isdigit((unsigned char)*e)) type = atoi(e);
        if (type < 0) continue;
        Shape *s = shp_parse(type, e + wl); s->id = id; ac_add(a, s);
    }
    return a;
}

/* ---------- pen data: transactions and strokes ---------- */
typedef struct { int magic, any, owned, ns; u64 pa, pen, time; char type[16]; Shape **s; } Trans;
typedef struct { int magic, n; Trans **t; } TL;
typedef struct { int magic; TL *tl; int i; } TIt;
static void tr_free(Trans *t) { for (int i = 0; i < t->ns; i++) shp_free(t->s[i]); t->magic = 0; free(t->s); free(t); }
static void tl_add(TL *l, Trans *t) { l->t = realloc(l->t, (l->n + 1) * sizeof(Trans *)); l->t[l->n++] = t; }
static void tl_free(TL *l) { for (int i = 0; i < l->n; i++) tr_free(l->t[i]); l->magic = 0; free(l->t); free(l); }
/* transactions of the document on page pa by pen (ANY = all) */
static TL *tl_parse(Doc *d, u64 pa, u64 pen) {
    TL *l = calloc(1, sizeof *l); l->magic = K_TL;
    const char *tx = t_text(&d->ctx.t, "pendata.txt"); Trans *cur = NULL;
    for (const char *p = tx; p && *p; p = strchr(p, '\n'), p = p ? p + 1 : NULL) {
        while (*p == ' ' || *p == '\t') p++;
        char *e;
        if (*p == 'T' && (p[1] == ' ' || p[1] == '\t')) {
            char tok[64] = ""; sscanf(p + 1, "%63s", tok);
            Trans t = { K_T, 0, 1, 0, pa_parse(tok), 0, 0, "s", NULL };
            e = strstr(p + 1, tok) + strlen(tok);
            t.pen = strtoull(e, &e, 0); t.time = strtoull(e, &e, 0);
            while (*e == ' ' || *e == '\t') e++;
            if (*e && *e != '\r' && *e != '\n') sscanf(e, "%15s", t.type);
            cur = NULL;
            if ((pa == ANY || t.pa == pa) && (pen == ANY || t.pen == pen)) { cur = malloc(sizeof *cur); *cur = t; tl_add(l, cur); }
        } else if (*p == 'S' && cur) {
            long long off = strtoll(p + 1, &e, 0);
            Shape *s = shp_parse(SHP_STROKE, e); s->pen = cur->pen; s->ttime = cur->time; s->off = off; strcpy(s->ttype, cur->type);
            cur->s = realloc(cur->s, (cur->ns + 1) * sizeof(Shape *)); cur->s[cur->ns++] = s;
        }
    }
    return l;
}
static int tr_match(const Trans *f, const Trans *t) {
    return f == t || f->any || (f->pa == t->pa && f->pen == t->pen && f->time == t->time && !strcmp(f->type, t->type));
}
/* stroke collection (copies) of the transactions in l that match f (NULL = all) */
static AC *strokes_of(TL *l, const Trans *f) {
    AC *a = ac_new(1); a->base = ANY;
    for (int i = 0; i < l->n; i++) {
        if (f && !tr_match(f, l->t[i])) continue;
        if (l->t[i]->time < a->base) a->base = l->t[i]->time;
        for (int j = 0; j < l->t[i]->ns; j++) ac_add(a, shp_copy(l->t[i]->s[j]));
    }
    if (a->base == ANY) a->base = 0;
    return a;
}
static int tr_equal(const Trans *a, const Trans *b) {
    if (a->pa != b->pa || a->pen != b->pen || a->time != b->time || strcmp(a->type, b->type) || a->ns != b->ns) return 0;
    for (int i = 0; i < a->ns; i++)
        if (a->s[i]->off != b->s[i]->off || a->s[i]->n != b->s[i]->n || memcmp(a->s[i]->v, b->s[i]->v, a->s[i]->n * sizeof(Vtx))) return 0;
    return 1;
}
/* appends the transactions not yet in the document's pen data; returns how many were added */
static int pendata_append(Doc *d, Trans **ts, int n) {
    TL *have = tl_parse(d, ANY, ANY); Buf b = { 0 }; int added = 0;
    const char *old = t_text(&d->ctx.t, "pendata.txt");
    if (old) bput(&b, "%s%s", old, *old && old[strlen(old) - 1] != '\n' ? "\n" : "");
    for (int i = 0; i < n; i++) {
        int dup = 0;
        for (int j = 0; j < have->n && !dup; j++) dup = tr_equal(have->t[j], ts[i]);
        for (int j = 0; j < i && !dup; j++) dup = tr_equal(ts[j], ts[i]);
        if (dup) continue;
        Trans *t = ts[i]; added++;
        bput(&b, "T %llu %llu %llu %s\n", (unsigned long long)t->pa, (unsigned long long)t->pen, (unsigned long long)t->time, t->type);
        for (int j = 0; j < t->ns; j++) {
            bput(&b, "S %lld", t->s[j]->off);
            for (int k = 0; k < t->s[j]->n; k++) { Vtx v = t->s[j]->v[k]; bput(&b, " %d,%d,%d,%u", v.x, v.y, v.f, v.d); }
            bput(&b, "\n");
        }
    }
    tl_free(have);
    if (added) { t_put_own(&d->ctx.t, "pendata.txt", b.p, b.n); d->ctx.dirty = 1; } else free(b.p);
    return added;
}

void *tlLoadCreate(Doc *d) { CHECK(d, K_DOC, NULL); return tl_parse(d, ANY, ANY); }
void tlDestroy(TL **pl) { if (pl && IS(*pl, K_TL)) { tl_free(*pl); *pl = NULL; } }
void *piCreateTransactionList(PInst *pi, u64 pen) { CHECK(pi, K_PI, NULL); return tl_parse(pi->doc, piGetPageAddress(pi), pen); }
void *tlIteratorCreate(TL *l) { CHECK(l, K_TL, NULL); TIt *it = calloc(1, sizeof *it); it->magic = K_TIT; it->tl = l; return it; }
void tlIteratorDestroy(TIt **pi) { if (pi && IS(*pi, K_TIT)) { (*pi)->magic = 0; free(*pi); *pi = NULL; } }
BOOL tlIteratorEnd(TIt *it) { CHECK(it, K_TIT, 1); return it->i >= it->tl->n; }
void *tlIteratorGetNextTransaction(TIt *it) {
    CHECK(it, K_TIT, NULL); if (it->i >= it->tl->n) { errno = ENOENT; return NULL; }
    return it->tl->t[it->i++];
}
void *tCreateFilterAll(void) { Trans *t = calloc(1, sizeof *t); t->magic = K_T; t->any = 1; return t; }
void tDestroy(Trans **pt) {
    if (!pt || !IS(*pt, K_T)) return;
    if (!(*pt)->owned) tr_free(*pt); /* transactions of a list are freed with the list */
    *pt = NULL;
}
u64 tGetPage(Trans *t) { CHECK(t, K_T, 0); return t->pa; }
u64 tGetPenId(Trans *t) { CHECK(t, K_T, 0); return t->pen; }
void tGetTimestamps(Trans *t, unsigned *lo, unsigned *hi) {
    CHECK(t, K_T, ); if (lo) *lo = (unsigned)t->time; if (hi) *hi = (unsigned)(t->time >> 32);
}
void tGetType(Trans *t, char *dest) { CHECK(t, K_T, ); if (dest) strcpy(dest, t->type); }
void *tlCreateStrokeObjectFromTransactionList(TL *l) { CHECK(l, K_TL, NULL); return strokes_of(l, NULL); }
void *tlCreateStrokeObjectFromTransactionListFiltered(TL *l, Trans *f) {
    CHECK(l, K_TL, NULL); CHECK(f, K_T, NULL); return strokes_of(l, f);
}
void *piLoadStrokes(PInst *pi, u64 pen) {
    CHECK(pi, K_PI, NULL);
    TL *l = tl_parse(pi->doc, piGetPageAddress(pi), pen); AC *a = strokes_of(l, NULL); tl_free(l); return a;
}
/* stores the strokes on the instance's page, grouped back into their transactions; pen 0 or
   UInt64.MaxValue keeps each stroke's own pen. Strokes already there are not stored twice. */
BOOL piSaveStrokes(PInst *pi, AC *a, u64 pen) {
    CHECK(pi, K_PI, 0); CHECK(a, K_AC, 0);
    Trans **ts = NULL; int n = 0;
    for (int i = 0; i < a->n; i++) {
        Shape *s = a->s[i]; u64 p = pen && pen != ANY ? pen : s->pen;
        Trans *t = n ? ts[n - 1] : NULL;
        if (!t || t->pen != p || t->time != s->ttime || strcmp(t->type, *s->ttype ? s->ttype : "s")) {
            t = calloc(1, sizeof *t); t->magic = K_T; t->pa = piGetPageAddress(pi); t->pen = p;
            t->time = s->ttime; strcpy(t->type, *s->ttype ? s->ttype : "s");
            ts = realloc(ts, (n + 1) * sizeof *ts); ts[n++] = t;
        }
        t->s = realloc(t->s, (t->ns + 1) * sizeof(Shape *)); t->s[t->ns++] = s;
    }
    pendata_append(pi->doc, ts, n);
    for (int i = 0; i < n; i++) { free(ts[i]->s); free(ts[i]); }
    free(ts); return 1;
}
/* merges the pen data of src1 and src2 (by pen and page, ANY = all) into dest; a dest without
   templates first takes src1's layout. FALSE (ENODATA) when the sources hold no such pen data. */
BOOL docMerge(Doc *s1, Doc *s2, Doc *dest, u64 pen, u64 pa) {
    CHECK(s1, K_DOC, 0); CHECK(s2, K_DOC, 0); CHECK(dest, K_DOC, 0);
    if (!dest->ntp && dest != s1) {
        for (int i = 0; i < s1->ctx.t.n; i++) {
            Entry *e = &s1->ctx.t.e[i];
            if (strcmp(e->name, "pendata.txt") && strcmp(e->name, "document.txt")) t_put(&dest->ctx.t, e->name, e->data, e->len);
        }
        Info *f = &dest->info, *g = &s1->info;
        for (int i = 0; i < NI; i++) { free(f->s[i]); f->s[i] = strdup(g->s[i]); }
        f->start = g->start; f->stop = g->stop; f->copies = g->copies; f->cur = g->cur; f->reserved = g->reserved;
        info_to_tree(dest); doc_templates(dest); dest->ctx.dirty = 1;
    }
    int found = 0; Doc *src[2] = { s1, s2 };
    for (int k = 0; k < 2; k++) {
        if (k && s2 == s1) break;
        TL *l = tl_parse(src[k], pa, pen); Trans **ts = malloc((l->n + 1) * sizeof *ts); int n = 0, p, c;
        for (int i = 0; i < l->n; i++) if (!dest->ntp || !pa_split(dest, l->t[i]->pa, &p, &c)) ts[n++] = l->t[i];
        found += n; pendata_append(dest, ts, n); free(ts); tl_free(l);
    }
    if (!found) errno = ENODATA;
    return found > 0;
}

/* ---------- properties ---------- */
typedef struct { int magic, n; int *id; char **v; } PC;
typedef struct { int magic; PC *pc; int i; } PIt;
static PC *pc_new(void) { PC *p = calloc(1, sizeof *p); p->magic = K_PC; return p; }
BOOL pcAddProperty(PC *p, const char *v, int id) {
    CHECK(p, K_PC, 0);
    for (int i = 0; i < p->n; i++) if (p->id[i] == id) { free(p->v[i]); p->v[i] = strdup(v ? v : ""); return 1; }
    p->id = realloc(p->id, (p->n + 1) * sizeof(int)); p->v = realloc(p->v, (p->n + 1) * sizeof(char *));
    p->id[p->n] = id; p->v[p->n++] = strdup(v ? v : ""); return 1;
}
char *pcRemoveProperty(PC *p, int id) {
    CHECK(p, K_PC, NULL);
    for (int i = 0; i < p->n; i++) if (p->id[i] == id) {
        char *v = p->v[i]; p->n--;
        memmove(p->id + i, p->id + i + 1, (p->n - i) * sizeof(int)); memmove(p->v + i, p->v + i + 1, (p->n - i) * sizeof(char *));
        return v;
    }
    errno = ENOENT; return NULL;
}
void pcDestroy(PC **pp) {
    if (!pp || !IS(*pp, K_PC)) return;
    PC *p = *pp; *pp = NULL;
    for (int i = 0; i < p->n; i++) free(p->v[i]);
    p->magic = 0; free(p->id); free(p->v); free(p);
}
void *pcPropertyIteratorCreate(PC *p) { CHECK(p, K_PC, NULL); PIt *it = calloc(1, sizeof *it); it->magic = K_PIT; it->pc = p; return it; }
void pcPropertyIteratorDestroy(PIt **pi) { if (pi && IS(*pi, K_PIT)) { (*pi)->magic = 0; free(*pi); *pi = NULL; } }
BOOL pcPropertyIteratorEnd(PIt *it) { CHECK(it, K_PIT, 1); return it->i >= it->pc->n; }
char *pcPropertyIteratorGetNextProperty(PIt *it, int *id) {
    CHECK(it, K_PIT, NULL); if (it->i >= it->pc->n) { errno = ENOENT; return NULL; }
    if (id) *id = it->pc->id[it->i];
    return it->pc->v[it->i++];
}
char *pcGetReferencetoProperty(PC *p, int id) {
    CHECK(p, K_PC, NULL);
    for (int i = 0; i < p->n; i++) if (p->id[i] == id) return p->v[i];
    errno = ENOENT; return NULL;
}
/* file of the template's (copy < 0) or a page instance's properties */
static char *prop_name(Tmpl *t, int copy, const char *suffix) {
    char *s; if (copy < 0) asprintf(&s, "%spage%s", t->base, suffix ? suffix : "");
    else asprintf(&s, "%scopy%d%s", t->base, copy, suffix ? suffix : "");
    return s;
}
static void *prop_load(Tmpl *t, int copy, const char *suffix) {
    char *name = prop_name(t, copy, suffix); const char *tx = t_text(&t->doc->ctx.t, name); free(name);
    if (!tx) { errno = ENOENT; return NULL; }
    PC *p = pc_new();
    for (const char *l = tx; l && *l; l = strchr(l, '\n'), l = l ? l + 1 : NULL) {
        char *e; while (*l == ' ' || *l == '\t') l++;
        if (!isdigit((unsigned char)*l) && *l != '-') continue;
        int id = (int)strtol(l, &e, 0); if (*e != '=') continue;
        char *v = strndup(e + 1, strcspn(e + 1, "\r\n")); pcAddProperty(p, v, id); free(v);
    }
    return p;
}
static BOOL prop_save(Tmpl *t, int copy, PC *p, const char *suffix) {
    CHECK(p, K_PC, 0);
    Buf b = { 0 }; bput(&b, "");
    for (int i = 0; i < p->n; i++) bput(&b, "%d=%s\n", p->id[i], p->v[i]);
    char *name = prop_name(t, copy, suffix); t_put_own(&t->doc->ctx.t, name, b.p, b.n); free(name);
    t->doc->ctx.dirty = 1; return 1;
}
void *ptLoadPropertyCollection(Tmpl *t, const char *sfx) { CHECK(t, K_PT, NULL); return prop_load(t, -1, sfx); }
void *piLoadPropertyCollection(PInst *pi, const char *sfx) { CHECK(pi, K_PI, NULL); return prop_load(&pi->doc->tp[pi->page], pi->copy, sfx); }
BOOL ptSavePropertyCollection(Tmpl *t, PC *p, const char *sfx) { CHECK(t, K_PT, 0); return prop_save(t, -1, p, sfx); }
BOOL piSavePropertyCollection(PInst *pi, PC *p, const char *sfx) { CHECK(pi, K_PI, 0); return prop_save(&pi->doc->tp[pi->page], pi->copy, p, sfx); }

/* ---------- graphics ---------- */
typedef struct { int magic, type, area, page, ndata; float x, y, w, h, th; unsigned short msg, *data; char *file; } GE;
typedef struct { int magic, n; GE **e; } GC;
typedef struct { int magic; GC *gc; int i; } GIt;
static const char *gnames[] = { "graphics", "text", "image", "box", "pidgetbox", "rgbcolor", "cmykcolor", "scale",
                                "drawingarea", "pattern", "pidget", "clearpattern", "dotcode", "none" };
void *ptLoadGraphicsCollection(Tmpl *t) {
    CHECK(t, K_PT, NULL);
    char *name = cat(t->base, t->gfx, NULL); const char *tx = t_text(&t->doc->ctx.t, name); free(name);
    if (!tx) { errno = ENOENT; return NULL; }
    GC *g = calloc(1, sizeof *g); g->magic = K_GC;
    for (const char *l = tx; l && *l; l = strchr(l, '\n'), l = l ? l + 1 : NULL) {
        while (*l == ' ' || *l == '\t') l++;
        size_t wl = strcspn(l, " \t\r\n"); int type = -1;
        if (!wl || *l == '#') continue;
        for (int i = 0; i < 14; i++) if (wl == strlen(gnames[i]) && !strncasecmp(l, gnames[i], wl)) type = i;
        if (type < 0 && isdigit((unsigned char)*l)) type = atoi(l);
        if (type < 0) continue;
        GE *e = calloc(1, sizeof *e); e->magic = K_GE; e->type = type;
        char *line = strndup(l + wl, strcspn(l + wl, "\r\n")), *sv, *tok;
        for (tok = strtok_r(line, " \t", &sv); tok; tok = strtok_r(NULL, " \t", &sv)) {
            char *v = strchr(tok, '='); if (!v) continue;
            *v++ = 0;
            if (!strcmp(tok, "x")) e->x = strtof(v, NULL); else if (!strcmp(tok, "y")) e->y = strtof(v, NULL);
            else if (!strcmp(tok, "w")) e->w = strtof(v, NULL); else if (!strcmp(tok, "h")) e->h = strtof(v, NULL);
            else if (!strcmp(tok, "thickness")) e->th = strtof(v, NULL); else if (!strcmp(tok, "area")) e->area = atoi(v);
            else if (!strcmp(tok, "page")) e->page = atoi(v); else if (!strcmp(tok, "msgtype")) e->msg = (unsigned short)atoi(v);
            else if (!strcmp(tok, "file")) { free(e->file); e->file = strdup(v); }
        }
        free(line);
        g->e = realloc(g->e, (g->n + 1) * sizeof(GE *)); g->e[g->n++] = e;
    }
    return g;
}
void *gfxcElementIteratorCreate(GC *g) { CHECK(g, K_GC, NULL); GIt *it = calloc(1, sizeof *it); it->magic = K_GIT; it->gc = g; return it; }
void gfxcElementIteratorDestroy(GIt **pi) { if (pi && IS(*pi, K_GIT)) { (*pi)->magic = 0; free(*pi); *pi = NULL; } }
BOOL gfxcIteratorEnd(GIt *it) { CHECK(it, K_GIT, 1); return it->i >= it->gc->n; }
void *gfxcIteratorGetNextElement(GIt *it, long long *id) {
    CHECK(it, K_GIT, NULL); if (it->i >= it->gc->n) { errno = ENOENT; return NULL; }
    if (id) *id = it->i;
    return it->gc->e[it->i++];
}
int gfxeGetType(GE *e) { CHECK(e, K_GE, -1); return e->type; }
int gfxeGetAreaId(GE *e) { CHECK(e, K_GE, -1); return e->area; }
int gfxeGetImagePage(GE *e) { CHECK(e, K_GE, -1); return e->page; }
float gfxeGetX(GE *e) { CHECK(e, K_GE, 0); return e->x; }
float gfxeGetY(GE *e) { CHECK(e, K_GE, 0); return e->y; }
float gfxeGetWidth(GE *e) { CHECK(e, K_GE, 0); return e->w; }
float gfxeGetHeight(GE *e) { CHECK(e, K_GE, 0); return e->h; }
float gfxeGetThickness(GE *e) { CHECK(e, K_GE, 0); return e->th; }
unsigned short gfxeGetMessageType(GE *e) { CHECK(e, K_GE, 0); return e->msg; }
/* dotcode: data = dataLen 16-bit items (copied) */
BOOL gfxeSetData(GE *e, const unsigned short *data, int len) {
    CHECK(e, K_GE, 0); if (len < 0 || (len && !data)) { errno = EINVAL; return 0; }
    free(e->data); e->data = malloc(len * sizeof *data + 1); memcpy(e->data, data, len * sizeof *data); e->ndata = len; return 1;
}
void *gfxeCreateDotcode(float x, float y, float w, float h, int area, unsigned short msg, int transpose, const char *enc,
                        const unsigned short *data, int len) {
    (void)transpose; (void)enc;
    GE *e = calloc(1, sizeof *e); e->magic = K_GE; e->type = 12; e->x = x; e->y = y; e->w = w; e->h = h; e->area = area; e->msg = msg;
    if (!gfxeSetData(e, data, len)) { free(e); return NULL; }
    return e;
}
int gfxeGetDataSize(GE *e) { CHECK(e, K_GE, -1); return e->ndata; }
int gfxeGetMemSize(GE *e) { CHECK(e, K_GE, -1); return (int)(sizeof *e + (e->file ? strlen(e->file) + 1 : 0)); }
BOOL gfxeGetImageFilename(GE *e, char *b, int n) {
    CHECK(e, K_GE, 0); if (!e->file) { put_str(b, n, ""); errno = ENOENT; return 0; }
    return put_str(b, n, e->file);
}

/* ---------- files: inside a document (ctx != NULL) or local ---------- */
typedef struct { int magic; Ctx *ctx; char *path; } File;
typedef struct { int magic, n, i; File **f; } FIt;
static File *file_new(Ctx *c, const char *path) {
    File *f = malloc(sizeof *f); f->magic = K_FILE; f->ctx = c; f->path = c ? norm(path) : strdup(path); return f;
}
void *afdGetFileContext(Doc *d) { CHECK(d, K_DOC, NULL); return &d->ctx; }
void *affcCreateContext(const char *path, int type) {
    (void)type; if (!path) { errno = EINVAL; return NULL; }
    Ctx *c = calloc(1, sizeof *c); c->magic = K_CTX; c->path = strdup(path);
    if (access(path, F_OK) == 0 && zip_load(path, &c->t) < 0) { int e = errno; free(c->path); free(c); errno = e; return NULL; }
    return c;
}
void affcCloseContext(Ctx **pc) {
    if (!pc || !IS(*pc, K_CTX)) return;
    Ctx *c = *pc; *pc = NULL;
    if (c->doc) return; /* a document's own context lives with the document */
    if (c->dirty) zip_store(c->path, &c->t);
    t_free(&c->t); free(c->path); c->magic = 0; free(c);
}
void *affcCreateFile(Ctx *c, const char *path) { CHECK(c, K_CTX, NULL); return file_new(c, path ? path : ""); }
void *stdFileCreate(const char *path) { if (!path) { errno = EINVAL; return NULL; } return file_new(NULL, path); }
void *docCreateLicenseDir(Doc *d) { CHECK(d, K_DOC, NULL); return file_new(&d->ctx, "licenses"); }
void fileDestroy(File **pf) { if (pf && IS(*pf, K_FILE)) { free((*pf)->path); (*pf)->magic = 0; free(*pf); *pf = NULL; } }
BOOL fileIsDirectory(File *f) {
    CHECK(f, K_FILE, 0);
    if (f->ctx) return !t_find(&f->ctx->t, f->path) && t_isdir(&f->ctx->t, f->path);
    struct stat st; return stat(f->path, &st) == 0 && S_ISDIR(st.st_mode);
}
char *fileGetFileName(File *f) {
    CHECK(f, K_FILE, NULL);
    char *s = strrchr(f->path, '/'); return s ? s + 1 : f->path;
}
static int cmpstr(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }
/* direct children of a folder, sorted by name */
void *fileCreateFileIterator(File *f) {
    CHECK(f, K_FILE, NULL);
    if (!fileIsDirectory(f)) { errno = ENOTDIR; return NULL; }
    char **names = NULL; int n = 0;
    if (f->ctx) {
        size_t l = strlen(f->path);
        for (int i = 0; i < f->ctx->t.n; i++) {
            const char *nm = f->ctx->t.e[i].name;
            if (l && (strncmp(nm, f->path, l) || nm[l] != '/')) continue;
            const char *r = nm + (l ? l + 1 : 0); char *c = strndup(r, strcspn(r, "/")); int dup = 0;
            for (int j = 0; j < n && !dup; j++) dup = !strcmp(names[j], c);
            if (dup) { free(c); continue; }
            names = realloc(names, (n + 1) * sizeof *names); names[n++] = c;
        }
    } else {
        DIR *dp = opendir(f->path); struct dirent *de;
        if (!dp) return NULL;
        while ((de = readdir(dp))) {
            if (!strcmp(de->d_name, ".") || !strcmp(de->d_name, "..")) continue;
            names = realloc(names, (n + 1) * sizeof *names); names[n++] = strdup(de->d_name);
        }
        closedir(dp);
    }
    if (n) qsort(names, n, sizeof *names, cmpstr);
    FIt *it = calloc(1, sizeof *it); it->magic = K_FIT; it->n = n; it->f = malloc((n + 1) * sizeof(File *));
    for (int i = 0; i < n; i++) {
        char *p = f->ctx && !*f->path ? strdup(names[i]) : cat(f->path, "/", names[i]);
        it->f[i] = file_new(f->ctx, p); free(p); free(names[i]);
    }
    free(names); return it;
}
BOOL fileIteratorEnd(FIt *it) { CHECK(it, K_FIT, 1); return it->i >= it->n; }
void *fileIteratorGetNext(FIt *it) {
    CHECK(it, K_FIT, NULL); if (it->i >= it->n) { errno = ENOENT; return NULL; }
    return it->f[it->i++]; /* the caller owns and destroys it */
}
void fileIteratorDestroy(FIt **pi) {
    if (!pi || !IS(*pi, K_FIT)) return;
    FIt *it = *pi; *pi = NULL;
    for (int i = it->i; i < it->n; i++) fileDestroy(&it->f[i]);
    it->magic = 0; free(it->f); free(it);
}

/* copy: the source file, or every file under the source folder, to the destination */
typedef struct { char *rel, *data; size_t len; } Item;
static int read_local(const char *path, char **data, size_t *len) {
    FILE *fp = fopen(path, "rb"); if (!fp) return -1;
    Buf b = { 0 }; char tmp[65536]; size_t k; bput(&b, "");
    while ((k = fread(tmp, 1, sizeof tmp, fp)) > 0) {
        if (b.n + k + 1 > b.cap) { b.cap = (b.n + k + 1) * 2; b.p = realloc(b.p, b.cap); }
        memcpy(b.p + b.n, tmp, k); b.n += k; b.p[b.n] = 0;
    }
    fclose(fp); *data = b.p; *len = b.n; return 0;
}
static void walk_local(const char *root, const char *rel, Item **it, int *n) {
    char *p = *rel ? cat(root, "/", rel) : strdup(root); struct stat st;
    if (stat(p, &st) == 0 && S_ISDIR(st.st_mode)) {
        DIR *dp = opendir(p); struct dirent *de;
        while (dp && (de = readdir(dp))) {
            if (!strcmp(de->d_name, ".") || !strcmp(de->d_name, "..")) continue;
            char *r = *rel ? cat(rel, "/", de->d_name) : strdup(de->d_name); walk_local(root, r, it, n); free(r);
        }
        if (dp) closedir(dp);
    } else {
        Item x = { strdup(rel), NULL, 0 };
        if (read_local(p, &x.data, &x.len) == 0) { *it = realloc(*it, (*n + 1) * sizeof(Item)); (*it)[(*n)++] = x; } else free(x.rel);
    }
    free(p);
}
static int mkdirs(const char *path) {
    char *p = strdup(path);
    for (char *s = p + 1; *s; s++) if (*s == '/') { *s = 0; mkdir(p, 0777); *s = '/'; }
    free(p); return 0;
}
static int fcopy(File *dst, File *src) {
    Item *it = NULL; int n = 0;
    if (src->ctx) {
        Entry *e = t_find(&src->ctx->t, src->path); size_t l = strlen(src->path);
        if (e) { it = malloc(sizeof *it); it[0] = (Item){ strdup(""), e->data, e->len }; n = 1; }
        else if (t_isdir(&src->ctx->t, src->path))
            for (int i = 0; i < src->ctx->t.n; i++) {
                Entry *x = &src->ctx->t.e[i];
                if (l && (strncmp(x->name, src->path, l) || x->name[l] != '/')) continue;
                it = realloc(it, (n + 1) * sizeof *it); it[n++] = (Item){ strdup(x->name + (l ? l + 1 : 0)), x->data, x->len };
            }
        else { errno = ENOENT; return -1; }
    } else {
        struct stat st;
        if (stat(src->path, &st)) { errno = ENOENT; return -1; }
        walk_local(src->path, "", &it, &n);
    }
    int r = 0; struct stat st;
    int into_dir = n == 1 && !*it[0].rel && !dst->ctx && stat(dst->path, &st) == 0 && S_ISDIR(st.st_mode);
    for (int i = 0; i < n; i++) {
        const char *base = strrchr(src->path, '/');
        char *target = *it[i].rel ? cat(dst->path, "/", it[i].rel)
                     : into_dir ? cat(dst->path, "/", base ? base + 1 : src->path) : strdup(dst->path);
        if (dst->ctx) {
            char *nm = norm(target);
            if (*nm) { t_put(&dst->ctx->t, nm, it[i].data, it[i].len); dst->ctx->dirty = 1; } else { errno = EINVAL; r = -1; }
            free(nm);
        } else {
            mkdirs(target); FILE *fp = fopen(target, "wb");
            if (!fp || fwrite(it[i].data, 1, it[i].len, fp) != it[i].len) r = -1;
            if (fp) fclose(fp);
        }
        free(target);
    }
    for (int i = 0; i < n; i++) { free(it[i].rel); if (!src->ctx) free(it[i].data); }
    free(it); return r;
}
int fileCopy(File *dst, File *src) { CHECK(dst, K_FILE, -1); CHECK(src, K_FILE, -1); return fcopy(dst, src); }
int afdCopyFromAFDResource(Doc *d, const char *src, const char *dst) {
    CHECK(d, K_DOC, -1); if (!src || !dst) { errno = EINVAL; return -1; }
    File *s = file_new(&d->ctx, src), *t = file_new(NULL, dst); int r = fcopy(t, s);
    fileDestroy(&s); fileDestroy(&t); return r;
}
int afdAddResource(Doc *d, const char *dst, const char *src) {
    CHECK(d, K_DOC, -1); if (!src || !dst) { errno = EINVAL; return -1; }
    File *s = file_new(NULL, src), *t = file_new(&d->ctx, dst); int r = fcopy(t, s);
    fileDestroy(&s); fileDestroy(&t); return r;
}
int docAddUserData(Doc *d, const char *dst, File *src) {
    CHECK(d, K_DOC, -1); CHECK(src, K_FILE, -1); if (!dst) { errno = EINVAL; return -1; }
    char *p = cat("userdata/", dst, NULL); File *t = file_new(&d->ctx, p); int r = fcopy(t, src);
    fileDestroy(&t); free(p); return r;
}
BOOL docCopyUserData(Doc *d, const char *src, const char *dst) {
    CHECK(d, K_DOC, 0); if (!src || !dst) { errno = EINVAL; return 0; }
    char *p = cat("userdata/", src, NULL); File *s = file_new(&d->ctx, p), *t = file_new(NULL, dst);
    int r = fcopy(t, s); fileDestroy(&s); fileDestroy(&t); free(p); return r == 0;
}

/* ---------- licences (the licence is its own specification) ---------- */
enum { L_VERSION, L_UNIQUEID, L_PARENT, L_TYPE, L_CATEGORY, L_NAME, L_OWNER, L_INFO, NL };
static const char *lkeys[NL] = { "version", "uniqueid", "parent", "type", "category", "name", "owner", "info" };
typedef struct { int magic; char *s[NL]; int userid, sublevel, width, height, left, ppb, alloc, created, expires, nperm, nr; int *perm; u64 guid, (*r)[3]; } Lic;
void *docLoadLicense(Doc *d, const char *id) {
    CHECK(d, K_DOC, NULL); if (!id || !*id || strchr(id, '/')) { errno = EINVAL; return NULL; }
    char *name = cat("licenses/", id, NULL); const char *tx = t_text(&d->ctx.t, name); free(name);
    if (!tx) { errno = ENOENT; return NULL; }
    Lic *l = calloc(1, sizeof *l); l->magic = K_LIC;
    for (int i = 0; i < NL; i++) l->s[i] = kvs(tx, lkeys[i], i == L_UNIQUEID ? id : "");
    l->userid = kvi(tx, "userid", 0); l->sublevel = kvi(tx, "sublevel", 0); l->width = kvi(tx, "width", 0);
    l->height = kvi(tx, "height", 0); l->left = kvi(tx, "pagesleft", 0); l->ppb = kvi(tx, "pagesperbook", 0);
    l->alloc = kvi(tx, "allocated", 0); l->created = pack_date(kvi(tx, "created", 0));
    l->expires = pack_date(kvi(tx, "expires", 0)); l->guid = kvu(tx, "guid", 0);
    char *v = kvs(tx, "permissions", ""), *sv, *tok;
    for (tok = strtok_r(v, ", ", &sv); tok; tok = strtok_r(NULL, ", ", &sv)) { l->perm = realloc(l->perm, (l->nperm + 1) * sizeof(int)); l->perm[l->nperm++] = atoi(tok); }
    free(v); v = kvs(tx, "ranges", "");
    for (tok = strtok_r(v, ", ", &sv); tok; tok = strtok_r(NULL, ", ", &sv)) {
        char *m = strchr(tok, '-'), *c = m ? strchr(m, ':') : NULL; if (!m) continue;
        *m++ = 0; if (c) *c++ = 0;
        l->r = realloc(l->r, (l->nr + 1) * sizeof *l->r);
        l->r[l->nr][0] = pa_parse(tok); l->r[l->nr][1] = pa_parse(m); l->r[l->nr++][2] = c ? strtoull(c, NULL, 0) : 0;
    }
    free(v); return l;
}
void *licCreateSpecification(Lic *l) { CHECK(l, K_LIC, NULL); return l; }
/* a licence past its expiry date fails (EKEYEXPIRED) */
int licVerify(Lic *l) {
    CHECK(l, K_LIC, -1);
    time_t now = time(NULL); struct tm tm; localtime_r(&now, &tm);
    int today = pack_date((tm.tm_year + 1900) * 10000 + (tm.tm_mon + 1) * 100 + tm.tm_mday);
    if (!l->expires || today > l->expires) { errno = EKEYEXPIRED; return -1; }
    return 0;
}
#define LIC_S(Fn, I) BOOL Fn(Lic *l, char *b, int n) { CHECK(l, K_LIC, 0); return put_str(b, n, l->s[I]); }
#define LIC_I(Fn, F) int Fn(Lic *l) { CHECK(l, K_LIC, -1); return l->F; }
LIC_S(licGetVersion, L_VERSION) LIC_S(licGetUniqueId, L_UNIQUEID)
LIC_S(specGetTypeName, L_TYPE) LIC_S(specGetPatternCategoryName, L_CATEGORY) LIC_S(specGetName, L_NAME)
LIC_S(specGetOwner, L_OWNER) LIC_S(specGetInfo, L_INFO)
LIC_I(licGetUserId, userid) LIC_I(licGetSubLicenseLevel, sublevel) LIC_I(specGetPageWidth, width)
LIC_I(specGetPageHeight, height) LIC_I(licGetTotalNbrOfPagesLeft, left) LIC_I(licGetPagesPerBook, ppb)
LIC_I(specGetNbrOfPermissions, nperm) LIC_I(licGetNbrOfPARanges, nr) LIC_I(specGetNbrOfPages, alloc)
LIC_I(licGetCreationDate, created) LIC_I(specGetExpireDate, expires)
u64 licGetAFDGUID(Lic *l) { CHECK(l, K_LIC, 0); return l->guid; }
