/* Object model of the GardeTixEngine stand-in (see engine.c), shared by every .c file of this folder.
 * Contract (stable; only additions later):
 *  - An object (vo_obj) has a type id, user references (refs), references held by other objects
 *    (attach), its engine (an opaque key, never dereferenced) and a zeroed per-type payload (data).
 *    C# sees only opaque non-null handles; vo_arg turns one back into an object.
 *  - A file defines its types with vo_def_type and its interface functions with vo_def_fn, both
 *    from an __attribute__((constructor)) function (the tables are static, so order does not matter).
 *  - voInvoke*InterfaceFunction(engine, iface, index, params, size) finds the handler for
 *    (iface id, index, type of the target), else (iface id, index, VO_ANY_TYPE); the target is the
 *    second pointer of every parameter struct ({engine, target, ...}). It checks the size given at
 *    vo_def_fn (VO_INVALID_SIZE), clears the engine error, and calls fn. fn returns true with its
 *    result in c->ret, or false after vo_error(); the invoke then answers false (bool), 0 (long, a
 *    null pointer), -1 (byte/short/int) or -1.0 (float/double). Pointer results go through the long
 *    variant (64 bits) and are handles made with vo_ref (or a fresh vo_new object).
 *  - Serialization: voStoreObject writes a header (magic "GTXO", endianness, type) and the payload
 *    from the type's store hook; voLoadObject reads it back through the type's load hook. Nested
 *    objects go through vo_put_obj / vo_get_obj. Readers set VO_PREMATURE_END_OF_DATA when short.
 */
#ifndef GTX_ENGINE_H
#define GTX_ENGINE_H
#include <stdbool.h>
#include <stddef.h>
#include <stdint.h>

#define VO_ANY_TYPE (-1)
#define VO_MAX_ID 1024 /* type and interface ids are below this */

enum { /* VO_ENGINE_ERR */
  VO_NO_ERROR = 0, VO_INVALID_ARGUMENT = 0x1000000, VO_INVALID_OPERATION = 0x2000000,
  VO_INVALID_STATE = 0x3000000, VO_RUNTIME_ERROR = 0x4000000,
  VO_NO_SUCH_REFERENCE = 0x1010000, VO_NO_SUCH_ENGINE, VO_NO_SUCH_OBJECT,
  VO_INVALID_VERSION = 0x1020000, VO_INVALID_CERTIFICATE, VO_INDEX_OUT_OF_BOUNDS, VO_INVALID_OBJECT,
  VO_INVALID_OPTION, VO_INVALID_SIZE, VO_NO_SUCH_ELEMENT,
  VO_INVALID_USER_BUFFER = 0x1030000, VO_INVALID_CALLBACK,
  VO_NO_SUCH_TYPE = 0x1040000, VO_TYPE_NOT_CONCRETE, VO_NO_SUCH_CONSTRUCTOR, VO_NO_SUCH_INTERFACE,
  VO_NO_SUCH_PROPERTY, VO_READ_ONLY_PROPERTY, VO_UNSUPPORTED_SERIALIZATION,
  VO_LIMIT_EXCEEDED = 0x3010000, VO_NOT_COMPILED, VO_MODIFICATION_ACCESS_DENIED, VO_UNMATCHED_INPUT_UNIT,
  VO_OUT_OF_MEMORY = 0x4000001, VO_IO_FAILURE, VO_PREMATURE_END_OF_DATA, VO_INTERNAL_ERROR, VO_CANCELED
};

typedef struct vo_obj {
  int type;
  int refs;              /* user references: vo_new = 1, voAcquireObject/vo_ref +1, voReleaseObject -1 */
  int attach;            /* references held by other objects: vo_keep +1, vo_drop -1 */
  void *engine;          /* engine key, never dereferenced */
  void *handle;          /* what C# holds */
  void *data;            /* payload of the type's data_size bytes, zeroed at creation */
  struct vo_obj **links; /* IAttachTarget: attached objects, each kept */
  int nlinks;
  struct vo_obj *source; /* IInputConsumer: source input, kept (NULL = none) */
  int64_t *props;        /* object property values, in the order of the type's vo_def_prop calls */
} vo_obj;

typedef struct vo_wbuf { unsigned char *p; size_t n, cap; bool big; void *engine; } vo_wbuf;
typedef struct vo_rbuf { const unsigned char *p, *end; bool big; void *engine; } vo_rbuf;

typedef struct vo_type {
  int id;
  const char *service;  /* answer of voTypeToServiceName, e.g. "engine", "hwr", "inksearch" */
  size_t data_size;     /* payload bytes (0 = none) */
  bool concrete;        /* voCreateObject/voLoadObject allowed */
  bool (*create)(vo_obj *o);                                  /* after voCreateObject; may be NULL */
  bool (*create_ex)(vo_obj *o, const void *init, unsigned size); /* voCreateObjectEx; NULL = VO_NO_SUCH_CONSTRUCTOR */
  void (*destroy)(vo_obj *o);        /* frees what the payload owns (data itself is freed by engine.c) */
  bool (*store)(vo_obj *o, vo_wbuf *w); /* NULL = VO_UNSUPPORTED_SERIALIZATION */
  bool (*load)(vo_obj *o, vo_rbuf *r);  /* returns false after vo_error on bad data */
  bool (*attach_ok)(vo_obj *t, vo_obj *o);   /* IAttachTarget; NULL = not an attach target; false after vo_error */
  bool (*source_ok)(vo_obj *t, vo_obj *src); /* IInputConsumer; NULL = consumes no input; false after vo_error */
} vo_type;

typedef union vo_val { int64_t i; double d; void *p; } vo_val;
typedef struct vo_call {
  void *engine;
  vo_obj *target;  /* live object named by the params' second pointer */
  void *params;    /* the caller's struct, size already checked */
  int iface, index;
  vo_val ret;      /* result: .i for bool/byte/short/int/long, .d for float/double, .p for handles */
} vo_call;
typedef bool (*vo_fn)(vo_call *c);

typedef struct vo_string { unsigned char *bytes; int32_t byteCount; } vo_string; /* C# voString */
typedef int (*vo_progress_fn)(uint32_t done, uint32_t todo, void *param);      /* C# Progress */

/* definitions (call from constructor functions) */
void vo_def_type(const vo_type *t);                            /* copied */
void vo_def_fn(int iface, int index, int type, unsigned size, vo_fn fn);
void vo_def_prop(int type, int prop, unsigned size, int64_t dflt); /* object property (reset = dflt) */
void vo_def_tprop(int type, int prop, unsigned size, int64_t dflt); /* type property, kept per engine */

/* errors: set the engine's error (engine NULL = the no-engine slot); vo_error returns false */
bool vo_error(void *engine, int code);

/* objects */
vo_obj *vo_new(void *engine, int type);          /* refs = 1; NULL after vo_error (no type, limit) */
vo_obj *vo_arg(void *engine, void *handle, int type); /* live object of engine; type may be VO_ANY_TYPE;
                                                   NULL after VO_NO_SUCH_OBJECT / VO_INVALID_OBJECT */
void *vo_ref(vo_obj *o);    /* refs++ and the handle: an object handed to C# */
void vo_release(vo_obj *o); /* refs--; frees when refs and attach are 0 */
void vo_keep(vo_obj *o);    /* attach++ */
void vo_drop(vo_obj *o);    /* attach--; frees when refs and attach are 0 */
const vo_type *vo_type_of(vo_obj *o);           /* the definition of o's type */
int64_t vo_prop(vo_obj *o, int prop);                  /* current object property value */
int64_t vo_tprop(void *engine, int type, int prop);    /* current type property value */

/* serialization helpers: writers grow the buffer, readers return false after VO_PREMATURE_END_OF_DATA */
void vo_put(vo_wbuf *w, const void *b, size_t n);
void vo_put_u32(vo_wbuf *w, uint32_t v);
void vo_put_f32(vo_wbuf *w, float v);
bool vo_put_obj(vo_wbuf *w, vo_obj *o);  /* nested object: type + payload */
bool vo_get(vo_rbuf *r, void *b, size_t n);
bool vo_get_u32(vo_rbuf *r, uint32_t *v);
bool vo_get_f32(vo_rbuf *r, float *v);
vo_obj *vo_get_obj(vo_rbuf *r);          /* new object (refs = 1) or NULL */

/* helpers for functions */
bool vo_out_string(void *engine, vo_string *s, const void *b, size_t n); /* bytes NULL: byteCount = n;
                                       else copies when byteCount >= n (VO_INVALID_USER_BUFFER) */
bool vo_progress(void *engine, void *fn, void *param, uint32_t done, uint32_t todo); /* fn NULL = go on;
                                       false after VO_CANCELED when the callback answers false */
/* text <-> internal characters (Unicode code points) through a Charset handle (NULL = UTF-8);
   results are malloc'ed; NULL after vo_error */
uint32_t *vo_decode(void *engine, void *charset, const unsigned char *b, size_t n, size_t *count);
unsigned char *vo_encode(void *engine, void *charset, const uint32_t *cp, size_t count, size_t *n);
/* payload of the six concrete inputs (types 104-106 unstructured, 108-110 structured), for readers
   such as recognizers: items in the order given; strokes hold doubles whatever the input's kind */
enum { VO_ITEM_STROKE = 1, VO_ITEM_STRING, VO_ITEM_START, VO_ITEM_END };
typedef struct vo_item {
  int kind;
  uint32_t unit;       /* START/END: VO_INPUT_UNIT_TYPE */
  uint32_t n;          /* STROKE: points; STRING: characters */
  double *x, *y;       /* STROKE */
  uint32_t *text;      /* STRING: internal characters (Unicode) */
} vo_item;
typedef struct vo_input {
  double resolution;   /* 0 = not set */
  int guide;           /* 0 none, 1 box (g = x,y,w,h), 2..4 lines of 1..3 forms, 5..7 multiple lines */
  uint32_t guide_count;
  double g[6];
  uint32_t recommendations;
  int depth;           /* open input units */
  uint32_t units[16];
  vo_item *items;
  uint32_t nitems, cap;
} vo_input;
#define VO_IS_INPUT(t) (((t) >= 104 && (t) <= 106) || ((t) >= 108 && (t) <= 110))
#endif
