/* Stand-in for GardeTixEngine.dll, the native GardeTix recognition engine (not had here): a plain
 * replacement so the project's code can run here. It keeps reference-counted objects by type behind
 * opaque handles, an error per engine, type and object properties, load/store in its own stream
 * format, and dispatches interface functions to the handlers of objects.c, hwr.c and inksearch.c.
 * It creates no engine: voCreateEngine refuses every certificate (VO_INVALID_CERTIFICATE) and
 * voIsAuthorized answers false; an engine pointer made elsewhere is only a key, never dereferenced. */
#define _GNU_SOURCE
#include "engine.h"
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

/* one lock for every entry point: finalizer threads and parallel tests call in too */
static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static void unlock(int *unused) { pthread_mutex_unlock(&lock); }
#define GUARD pthread_mutex_lock(&lock); int guard __attribute__((cleanup(unlock), unused)) = 0

#define INVALID_REF ((void *)(uintptr_t)0xFFFFFFFFu)

static vo_type types[VO_MAX_ID];
static bool has_type[VO_MAX_ID];
typedef struct { int iface, index, type; unsigned size; vo_fn fn; } fn_def;
static fn_def fns[512];
static int nfns;
static char iface_tok[VO_MAX_ID]; /* voGetInterface answers &iface_tok[id] */
typedef struct { int type, prop; unsigned size; int64_t dflt; } prop_def;
static prop_def props[256], tprops[64];
static int nprops, ntprops;
typedef struct { void *key; bool used; int err; int64_t tv[64]; } eng_t;
static eng_t engs[256]; /* engs[0]: calls without an engine */
static vo_obj **objs;
static size_t nobjs, capobjs;

void vo_def_type(const vo_type *t) { if (t->id >= 0 && t->id < VO_MAX_ID) { types[t->id] = *t; has_type[t->id] = true; } }
void vo_def_fn(int iface, int index, int type, unsigned size, vo_fn fn) {
  if (nfns < 512) fns[nfns++] = (fn_def){iface, index, type, size, fn};
}
void vo_def_prop(int type, int prop, unsigned size, int64_t dflt) { if (nprops < 256) props[nprops++] = (prop_def){type, prop, size, dflt}; }
void vo_def_tprop(int type, int prop, unsigned size, int64_t dflt) { if (ntprops < 64) tprops[ntprops++] = (prop_def){type, prop, size, dflt}; }

static eng_t *eng(void *key) {
  eng_t *e = &engs[0], *free_slot = NULL;
  if (key) {
    for (int i = 1; i < 256; i++) {
      if (engs[i].used && engs[i].key == key) return &engs[i];
      if (!engs[i].used && !free_slot) free_slot = &engs[i];
    }
    if (!(e = free_slot)) e = &engs[255];
  }
  if (!e->used) {
    e->used = true, e->key = key, e->err = 0;
    for (int j = 0; j < ntprops; j++) e->tv[j] = tprops[j].dflt;
  }
  return e;
}
bool vo_error(void *engine, int code) { eng(engine)->err = code; return false; }

static void finish(vo_obj *o) { /* lets go of what o holds */
  if (types[o->type].destroy) types[o->type].destroy(o);
  for (int i = 0; i < o->nlinks; i++) vo_drop(o->links[i]);
  if (o->source) vo_drop(o->source);
  o->nlinks = 0, o->source = NULL;
}
static void dispose(vo_obj *o) {
  objs[((uintptr_t)o->handle >> 4) - 1] = NULL;
  free(o->links), free(o->props), free(o->data), free(o);
}
static void free_obj(vo_obj *o) {
  o->refs = o->attach = 1; /* no re-entry while it lets go */
  finish(o);
  dispose(o);
}
static void maybe_free(vo_obj *o) { if (o->refs <= 0 && o->attach <= 0) free_obj(o); }
const vo_type *vo_type_of(vo_obj *o) { return &types[o->type]; }
void *vo_ref(vo_obj *o) { o->refs++; return o->handle; }
void vo_release(vo_obj *o) { o->refs--; maybe_free(o); }
void vo_keep(vo_obj *o) { o->attach++; }
void vo_drop(vo_obj *o) { o->attach--; maybe_free(o); }

vo_obj *vo_new(void *engine, int type) {
  if (type < 0 || type >= VO_MAX_ID || !has_type[type]) return vo_error(engine, VO_NO_SUCH_TYPE), NULL;
  int64_t count = 0, limit = vo_tprop(engine, 4, 0);
  for (size_t i = 0; i < nobjs; i++) count += objs[i] && objs[i]->engine == engine && objs[i]->refs > 0;
  if (count >= limit) return vo_error(engine, VO_LIMIT_EXCEEDED), NULL;
  vo_obj *o = calloc(1, sizeof *o);
  o->type = type, o->refs = 1, o->engine = engine;
  o->data = calloc(1, types[type].data_size ? types[type].data_size : 1);
  o->props = calloc(nprops + 1, sizeof *o->props);
  for (int j = 0, k = 0; j < nprops; j++) if (props[j].type == type) o->props[k++] = props[j].dflt;
  if (nobjs == capobjs) objs = realloc(objs, (capobjs = capobjs * 2 + 64) * sizeof *objs);
  objs[nobjs++] = o;
  o->handle = (void *)(uintptr_t)(nobjs << 4);
  return o;
}

vo_obj *vo_arg(void *engine, void *handle, int type) {
  uintptr_t h = (uintptr_t)handle;
  size_t idx = (h >> 4) - 1;
  if (!h || (h & 15) || idx >= nobjs || !objs[idx] || objs[idx]->engine != engine)
    return vo_error(engine, VO_NO_SUCH_OBJECT), NULL;
  if (type != VO_ANY_TYPE && objs[idx]->type != type) return vo_error(engine, VO_INVALID_OBJECT), NULL;
  return objs[idx];
}

static int prop_index(int type, int prop) {
  for (int j = 0, k = 0; j < nprops; j++)
    if (props[j].type == type) { if (props[j].prop == prop) return k; k++; }
  return -1;
}
static int tprop_index(int type, int prop) {
  for (int j = 0; j < ntprops; j++) if (tprops[j].type == type && tprops[j].prop == prop) return j;
  return -1;
}
int64_t vo_prop(vo_obj *o, int prop) { int k = prop_index(o->type, prop); return k < 0 ? 0 : o->props[k]; }
int64_t vo_tprop(void *engine, int type, int prop) { int j = tprop_index(type, prop); return j < 0 ? 0 : eng(engine)->tv[j]; }

static int64_t read_value(const void *a, unsigned size) {
  if (size == 1) return *(const int8_t *)a;
  if (size == 2) return *(const int16_t *)a;
  if (size == 4) return *(const int32_t *)a;
  return *(const int64_t *)a;
}

/* ---- engine ---- */
typedef struct { const char *bytes; uint32_t length; } vo_certificate;

void *voCreateEngine(uint32_t version, const vo_certificate *certificate, void *options) {
  GUARD;
  static const uint32_t valid[] = {0x04000000, 0x04000001, 0x04010000, 0x04020000, 0x04020001};
  bool known = false;
  for (int i = 0; i < 5; i++) known |= version == valid[i];
  if (!known) return vo_error(NULL, VO_INVALID_VERSION), NULL;
  if (!certificate) return vo_error(NULL, VO_INVALID_ARGUMENT), NULL;
  /* no certificate is ever valid here: there is no key */
  return vo_error(NULL, VO_INVALID_CERTIFICATE), NULL;
}

bool voIsAuthorized(void *engine, int arg1, int arg2) { return false; }

bool voDestroyEngine(void *engine) {
  GUARD;
  if (!engine) return vo_error(NULL, VO_NO_SUCH_ENGINE);
  for (size_t i = 0; i < nobjs; i++) if (objs[i] && objs[i]->engine == engine) objs[i]->refs = 1 << 30;
  for (size_t i = 0; i < nobjs; i++) if (objs[i] && objs[i]->engine == engine) finish(objs[i]);
  for (size_t i = 0; i < nobjs; i++) if (objs[i] && objs[i]->engine == engine) dispose(objs[i]);
  eng(engine)->used = false;
  return vo_error(NULL, VO_NO_ERROR), true;
}

int voGetError(void *engine) {
  GUARD;
  return eng(engine)->err;
}

void *voDelegateToFunctionPointer(void *fn) { return fn; }

char *voTypeToServiceName(void *engine, int type) {
  GUARD;
  vo_error(engine, VO_NO_ERROR);
  if (type < 0 || type >= VO_MAX_ID || !has_type[type] || !types[type].service) return vo_error(engine, VO_NO_SUCH_TYPE), NULL;
  return (char *)types[type].service; /* library-owned, as the real engine returns it */
}

void *voGetInterface(void *engine, int iface) {
  GUARD;
  if (!engine) return vo_error(NULL, VO_NO_SUCH_ENGINE), NULL;
  vo_error(engine, VO_NO_ERROR);
  for (int i = 0; i < nfns; i++) if (fns[i].iface == iface && iface >= 0 && iface < VO_MAX_ID) return &iface_tok[iface];
  return vo_error(engine, VO_NO_SUCH_INTERFACE), NULL;
}

static bool set_value(void *engine, int64_t *slot, const prop_def *d, const void *address, unsigned size) {
  if (size != d->size) return vo_error(engine, VO_INVALID_SIZE);
  *slot = address ? read_value(address, size) : d->dflt;
  return true;
}

bool voSetTypeProperty(void *engine, int type, int prop, const void *address, unsigned size) {
  GUARD;
  vo_error(engine, VO_NO_ERROR);
  int j = tprop_index(type, prop);
  if (j < 0) return vo_error(engine, has_type[type & (VO_MAX_ID - 1)] ? VO_NO_SUCH_PROPERTY : VO_NO_SUCH_TYPE);
  return set_value(engine, &eng(engine)->tv[j], &tprops[j], address, size);
}

bool voSetProperty(void *engine, void *obj, int prop, const void *address, unsigned size) {
  GUARD;
  vo_error(engine, VO_NO_ERROR);
  vo_obj *o = vo_arg(engine, obj, VO_ANY_TYPE);
  if (!o) return false;
  int k = prop_index(o->type, prop);
  if (k < 0) return vo_error(engine, VO_NO_SUCH_PROPERTY);
  for (int j = 0; j < nprops; j++)
    if (props[j].type == o->type && props[j].prop == prop) return set_value(engine, &o->props[k], &props[j], address, size);
  return false;
}

static vo_obj *new_concrete(void *engine, int type) {
  if (!engine) return vo_error(NULL, VO_NO_SUCH_ENGINE), NULL;
  vo_error(engine, VO_NO_ERROR);
  if (type >= 0 && type < VO_MAX_ID && has_type[type] && !types[type].concrete) return vo_error(engine, VO_TYPE_NOT_CONCRETE), NULL;
  return vo_new(engine, type);
}

void *voCreateObject(void *engine, int type) {
  GUARD;
  vo_obj *o = new_concrete(engine, type);
  if (!o) return NULL;
  if (types[type].create && !types[type].create(o)) return vo_release(o), NULL;
  return o->handle;
}

void *voCreateObjectEx(void *engine, int type, const void *init, unsigned size) {
  GUARD;
  if (type >= 0 && type < VO_MAX_ID && has_type[type] && types[type].concrete && !types[type].create_ex)
    return vo_error(engine, VO_NO_SUCH_CONSTRUCTOR), NULL;
  if (!init && engine) return vo_error(engine, VO_INVALID_ARGUMENT), NULL;
  vo_obj *o = new_concrete(engine, type);
  if (!o) return NULL;
  if (!types[type].create_ex(o, init, size)) return vo_release(o), NULL;
  return o->handle;
}

int voGetType(void *engine, void *obj) {
  GUARD;
  vo_error(engine, VO_NO_ERROR);
  vo_obj *o = vo_arg(engine, obj, VO_ANY_TYPE);
  return o ? o->type : -1;
}

int voIsSame(void *engine, void *a, void *b) {
  GUARD;
  vo_error(engine, VO_NO_ERROR);
  vo_obj *x = vo_arg(engine, a, VO_ANY_TYPE), *y = x ? vo_arg(engine, b, VO_ANY_TYPE) : NULL;
  return y ? x == y : -1;
}

void *voAcquireObject(void *engine, void *obj) {
  GUARD;
  vo_error(engine, VO_NO_ERROR);
  vo_obj *o = vo_arg(engine, obj, VO_ANY_TYPE);
  return o ? vo_ref(o) : INVALID_REF;
}

bool voReleaseObject(void *engine, void *obj) {
  GUARD;
  vo_error(engine, VO_NO_ERROR);
  vo_obj *o = vo_arg(engine, obj, VO_ANY_TYPE);
  if (!o) return false;
  if (o->refs <= 0) return vo_error(engine, VO_NO_SUCH_REFERENCE);
  vo_release(o);
  return true;
}

/* ---- serialization: "GTXO", endianness byte, then an object: type, payload length, payload ---- */
void vo_put(vo_wbuf *w, const void *b, size_t n) {
  if (w->n + n > w->cap) w->p = realloc(w->p, w->cap = (w->n + n) * 2 + 64);
  memcpy(w->p + w->n, b, n);
  w->n += n;
}
static void put_u32_at(vo_wbuf *w, size_t at, uint32_t v) {
  for (int i = 0; i < 4; i++) w->p[at + i] = (unsigned char)(v >> (w->big ? 24 - 8 * i : 8 * i));
}
void vo_put_u32(vo_wbuf *w, uint32_t v) { vo_put(w, &v, 4); put_u32_at(w, w->n - 4, v); }
void vo_put_f32(vo_wbuf *w, float v) { uint32_t u; memcpy(&u, &v, 4); vo_put_u32(w, u); }
bool vo_put_obj(vo_wbuf *w, vo_obj *o) {
  if (!types[o->type].store) return vo_error(w->engine, VO_UNSUPPORTED_SERIALIZATION);
  vo_put_u32(w, (uint32_t)o->type);
  vo_put_u32(w, 0);
  size_t at = w->n;
  if (!types[o->type].store(o, w)) return false;
  put_u32_at(w, at - 4, (uint32_t)(w->n - at));
  return true;
}
bool vo_get(vo_rbuf *r, void *b, size_t n) {
  if ((size_t)(r->end - r->p) < n) return vo_error(r->engine, VO_PREMATURE_END_OF_DATA);
  memcpy(b, r->p, n);
  r->p += n;
  return true;
}
bool vo_get_u32(vo_rbuf *r, uint32_t *v) {
  unsigned char b[4];
  if (!vo_get(r, b, 4)) return false;
  *v = 0;
  for (int i = 0; i < 4; i++) *v |= (uint32_t)b[i] << (r->big ? 24 - 8 * i : 8 * i);
  return true;
}
bool vo_get_f32(vo_rbuf *r, float *v) { uint32_t u; if (!vo_get_u32(r, &u)) return false; memcpy(v, &u, 4); return true; }
vo_obj *vo_get_obj(vo_rbuf *r) {
  uint32_t type, len;
  if (!vo_get_u32(r, &type) || !vo_get_u32(r, &len)) return NULL;
  if (type >= VO_MAX_ID || !has_type[type]) return vo_error(r->engine, VO_NO_SUCH_TYPE), NULL;
  if (!types[type].concrete || !types[type].load) return vo_error(r->engine, VO_UNSUPPORTED_SERIALIZATION), NULL;
  if ((size_t)(r->end - r->p) < len) return vo_error(r->engine, VO_PREMATURE_END_OF_DATA), NULL;
  vo_rbuf sub = {r->p, r->p + len, r->big, r->engine};
  vo_obj *o = vo_new(r->engine, (int)type);
  if (!o) return NULL;
  if (!types[type].load(o, &sub)) return vo_release(o), NULL;
  if (sub.p != sub.end) return vo_release(o), vo_error(r->engine, VO_INVALID_OBJECT), NULL;
  r->p += len;
  return o;
}

typedef uint32_t (*io_fn)(void *buffer, uint32_t length, void *param);

bool voStoreObject(void *engine, void *obj, io_fn write, void *param, uint32_t options) {
  GUARD;
  vo_error(engine, VO_NO_ERROR);
  vo_obj *o = vo_arg(engine, obj, VO_ANY_TYPE);
  if (!o) return false;
  if ((options & ~3u) || options == 3) return vo_error(engine, VO_INVALID_OPTION);
  if (!write) return vo_error(engine, VO_INVALID_CALLBACK);
  vo_wbuf w = {NULL, 0, 0, options == 1, engine};
  vo_put(&w, "GTXO", 4);
  vo_put(&w, w.big ? "B" : "L", 1);
  bool ok = vo_put_obj(&w, o);
  if (ok && write(w.p, (uint32_t)w.n, param) != w.n) ok = vo_error(engine, VO_IO_FAILURE);
  free(w.p);
  return ok;
}

static bool read_all(void *engine, io_fn read, void *param, unsigned char *b, size_t n) {
  for (size_t got = 0; got < n;) {
    uint32_t r = read(b + got, (uint32_t)(n - got), param);
    if (r == 0xFFFFFFFFu) return vo_error(engine, VO_IO_FAILURE);
    if (r == 0) return vo_error(engine, VO_PREMATURE_END_OF_DATA);
    got += r;
  }
  return true;
}

void *voLoadObject(void *engine, io_fn read, void *param) {
  GUARD;
  if (!engine) return vo_error(NULL, VO_NO_SUCH_ENGINE), NULL;
  vo_error(engine, VO_NO_ERROR);
  if (!read) return vo_error(engine, VO_INVALID_CALLBACK), NULL;
  unsigned char head[13];
  if (!read_all(engine, read, param, head, 13)) return NULL;
  if (memcmp(head, "GTXO", 4) || (head[4] != 'B' && head[4] != 'L')) return vo_error(engine, VO_INVALID_OBJECT), NULL;
  vo_rbuf r = {head + 9, head + 13, head[4] == 'B', engine};
  uint32_t len;
  vo_get_u32(&r, &len);
  unsigned char *b = malloc((size_t)len + 8);
  if (!b) return vo_error(engine, VO_OUT_OF_MEMORY), NULL;
  memcpy(b, head + 5, 8);
  vo_obj *o = NULL;
  if (read_all(engine, read, param, b + 8, len)) {
    r = (vo_rbuf){b, b + len + 8, head[4] == 'B', engine};
    o = vo_get_obj(&r);
  }
  free(b);
  return o ? o->handle : NULL;
}

/* ---- interface dispatch ---- */
static bool invoke(void *engine, void *address, int index, void *params, unsigned size, vo_val *ret) {
  GUARD;
  ret->i = 0;
  if (!engine) return vo_error(NULL, VO_NO_SUCH_ENGINE);
  vo_error(engine, VO_NO_ERROR);
  char *a = address;
  if (a < iface_tok || a >= iface_tok + VO_MAX_ID) return vo_error(engine, VO_NO_SUCH_INTERFACE);
  if (!params || size < 2 * sizeof(void *)) return vo_error(engine, VO_INVALID_ARGUMENT);
  vo_obj *t = vo_arg(engine, ((void **)params)[1], VO_ANY_TYPE);
  if (!t) return false;
  vo_call c = {engine, t, params, (int)(a - iface_tok), index, {0}};
  fn_def *f = NULL;
  bool any = false;
  for (int i = 0; i < nfns; i++) {
    if (fns[i].iface != c.iface || fns[i].index != index) continue;
    any = true;
    if (fns[i].type == t->type) { f = &fns[i]; break; }
    if (fns[i].type == VO_ANY_TYPE) f = &fns[i];
  }
  if (!f) return vo_error(engine, any ? VO_INVALID_OBJECT : VO_NO_SUCH_INTERFACE);
  if (size != f->size) return vo_error(engine, VO_INVALID_SIZE);
  if (!f->fn(&c)) return false;
  *ret = c.ret;
  return true;
}
#define INVOKE(name, T, field, fail) \
  T name(void *e, void *a, int i, void *p, unsigned s) { vo_val v; return invoke(e, a, i, p, s, &v) ? (T)v.field : (fail); }
void voInvokeVoidInterfaceFunction(void *e, void *a, int i, void *p, unsigned s) { vo_val v; invoke(e, a, i, p, s, &v); }
INVOKE(voInvokeBooleanInterfaceFunction, unsigned char, i != 0, 0)
INVOKE(voInvokeByteInterfaceFunction, unsigned char, i, 0xFF)
INVOKE(voInvokeShortInterfaceFunction, int16_t, i, -1)
INVOKE(voInvokeIntInterfaceFunction, int32_t, i, -1)
INVOKE(voInvokeLongInterfaceFunction, int64_t, i, 0)
INVOKE(voInvokeFloatInterfaceFunction, float, d, -1.0f)
INVOKE(voInvokeDoubleInterfaceFunction, double, d, -1.0)

/* ---- helpers for functions ---- */
bool vo_out_string(void *engine, vo_string *s, const void *b, size_t n) {
  if (!s) return vo_error(engine, VO_INVALID_ARGUMENT);
  if (s->bytes) {
    if ((size_t)s->byteCount < n) return vo_error(engine, VO_INVALID_USER_BUFFER);
    memcpy(s->bytes, b, n);
  }
  s->byteCount = (int32_t)n;
  return true;
}

bool vo_progress(void *engine, void *fn, void *param, uint32_t done, uint32_t todo) {
  if (fn && !((vo_progress_fn)fn)(done, todo, param)) return vo_error(engine, VO_CANCELED);
  return true;
}

__attribute__((constructor)) static void define_engine(void) {
  vo_def_type(&(vo_type){.id = 0, .service = "engine"});
  vo_def_type(&(vo_type){.id = 4, .service = "engine"});
  vo_def_type(&(vo_type){.id = 8, .service = "engine"});
  vo_def_tprop(0, 0, 4, 128); /* VO_ENGINE_LIMIT */
  vo_def_tprop(4, 0, 4, 128); /* VO_USER_OBJ_LIMIT */
}
