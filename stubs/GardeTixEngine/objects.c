/* Part of the GardeTixEngine stand-in (see engine.c): the engine service's own objects. Coded
 * character sets keep code point -> internal character mappings; charsets add an encoding scheme
 * and a default character and convert text; the six inputs keep resolution, guides, strokes,
 * input units and strings; any type with the hooks gets attached objects and a source. */
#include "engine.h"
#include <stdlib.h>
#include <string.h>

enum { CCS = 100, CHARSET = 101, CHAR8 = 0, CHAR16, CHAR32, UTF_8 };
typedef struct { uint32_t (*map)[2]; uint32_t n; } ccs_t;
typedef struct { vo_obj *ccs; int32_t ces, def; } charset_t;
typedef struct { void *engine, *target; } P0;
typedef struct { void *engine, *target; int32_t v[6]; } PV;
typedef struct { void *engine, *target; void *obj; } PO;
typedef struct { void *engine, *target; uint32_t index; } PI;
typedef struct { void *engine, *target; unsigned char keep; } PK;
typedef struct { void *engine, *in; vo_string *in_str; void *out; vo_string *out_str; } PConvert;
typedef struct { void *engine, *target, *charset; vo_string *str; } PString;
typedef struct { void *engine, *target; const void *x; uint32_t xs; const void *y; uint32_t ys, n; } PStroke;

/* ---- coded character sets and charsets ---- */
static void ccs_destroy(vo_obj *o) { free(((ccs_t *)o->data)->map); }
static bool ccs_store(vo_obj *o, vo_wbuf *w) {
  ccs_t *c = o->data;
  vo_put_u32(w, c->n);
  for (uint32_t i = 0; i < c->n; i++) vo_put_u32(w, c->map[i][0]), vo_put_u32(w, c->map[i][1]);
  return true;
}
static bool ccs_load(vo_obj *o, vo_rbuf *r) {
  ccs_t *c = o->data;
  uint32_t n;
  if (!vo_get_u32(r, &n)) return false;
  if ((size_t)(r->end - r->p) < (size_t)n * 8) return vo_error(o->engine, VO_PREMATURE_END_OF_DATA);
  c->map = malloc((n + 1) * 8);
  for (c->n = 0; c->n < n; c->n++)
    if (!vo_get_u32(r, &c->map[c->n][0]) || !vo_get_u32(r, &c->map[c->n][1])) return false;
  return true;
}

static bool set_ccs(vo_obj *o, vo_obj *ccs) { vo_keep(((charset_t *)o->data)->ccs = ccs); return true; }
static bool charset_create(vo_obj *o) {
  vo_obj *ccs = vo_new(o->engine, CCS);
  if (!ccs) return false;
  set_ccs(o, ccs), vo_release(ccs);
  ((charset_t *)o->data)->ces = UTF_8, ((charset_t *)o->data)->def = '?';
  return true;
}
static bool charset_create_ex(vo_obj *o, const void *init, unsigned size) {
  const struct { void *ccs; int32_t ces, def; } *in = init;
  if (size != sizeof *in) return vo_error(o->engine, VO_INVALID_SIZE);
  if (in->ces < CHAR8 || in->ces > UTF_8 || in->def < 0 || in->def > 0x10FFFF) return vo_error(o->engine, VO_INVALID_ARGUMENT);
  vo_obj *ccs = vo_arg(o->engine, in->ccs, CCS);
  if (!ccs) return false;
  ((charset_t *)o->data)->ces = in->ces, ((charset_t *)o->data)->def = in->def;
  return set_ccs(o, ccs);
}
static void charset_destroy(vo_obj *o) { if (((charset_t *)o->data)->ccs) vo_drop(((charset_t *)o->data)->ccs); }
static bool charset_store(vo_obj *o, vo_wbuf *w) {
  charset_t *c = o->data;
  vo_put_u32(w, (uint32_t)c->ces), vo_put_u32(w, (uint32_t)c->def);
  return vo_put_obj(w, c->ccs);
}
static bool charset_load(vo_obj *o, vo_rbuf *r) {
  charset_t *c = o->data;
  if (!vo_get_u32(r, (uint32_t *)&c->ces) || !vo_get_u32(r, (uint32_t *)&c->def)) return false;
  if (c->ces < CHAR8 || c->ces > UTF_8) return vo_error(o->engine, VO_INVALID_OBJECT);
  vo_obj *ccs = vo_get_obj(r);
  if (!ccs) return false;
  if (ccs->type != CCS) return vo_release(ccs), vo_error(o->engine, VO_INVALID_OBJECT);
  set_ccs(o, ccs), vo_release(ccs);
  return true;
}

static uint32_t max_code(int ces) { return ces == CHAR8 ? 0xFF : ces == CHAR16 ? 0xFFFF : 0x10FFFF; }

uint32_t *vo_decode(void *engine, void *charset, const unsigned char *b, size_t n, size_t *count) {
  charset_t utf8 = {NULL, UTF_8, '?'}, *c = &utf8;
  if (charset) { vo_obj *o = vo_arg(engine, charset, CHARSET); if (!o) return NULL; c = o->data; }
  if (!b && n) return vo_error(engine, VO_INVALID_ARGUMENT), NULL;
  size_t unit = c->ces == CHAR16 ? 2 : c->ces == CHAR32 ? 4 : 1;
  if (n % unit) return vo_error(engine, VO_INVALID_ARGUMENT), NULL;
  uint32_t *cp = malloc((n + 1) * sizeof *cp);
  size_t k = 0;
  for (size_t i = 0; i < n; k++) {
    uint32_t v = b[i];
    if (c->ces == CHAR16) { uint16_t u; memcpy(&u, b + i, 2); v = u; }
    if (c->ces == CHAR32) memcpy(&v, b + i, 4);
    i += unit;
    if (c->ces == UTF_8 && v >= 0x80) {
      int more = v >= 0xF0 ? 3 : v >= 0xE0 ? 2 : v >= 0xC0 ? 1 : -1;
      if (more < 0 || i + more > n) return free(cp), vo_error(engine, VO_INVALID_ARGUMENT), NULL;
      v &= 0x3F >> more;
      for (; more; more--, i++) {
        if ((b[i] & 0xC0) != 0x80) return free(cp), vo_error(engine, VO_INVALID_ARGUMENT), NULL;
        v = v << 6 | (b[i] & 0x3F);
      }
    }
    if (c->ccs) {
      ccs_t *m = c->ccs->data;
      for (uint32_t j = 0; j < m->n; j++) if (m->map[j][0] == v) { v = m->map[j][1]; break; }
    }
    cp[k] = v;
  }
  *count = k;
  return cp;
}

static void put_code(unsigned char *out, size_t *n, int ces, uint32_t v) {
  if (ces == CHAR16) { uint16_t u = (uint16_t)v; memcpy(out + *n, &u, 2); *n += 2; }
  else if (ces == CHAR32) { memcpy(out + *n, &v, 4); *n += 4; }
  else if (ces == CHAR8 || v < 0x80) out[(*n)++] = (unsigned char)v;
  else {
    int more = v < 0x800 ? 1 : v < 0x10000 ? 2 : 3;
    out[(*n)++] = (unsigned char)(((0xFF80 >> more) & 0xFF) | (v >> (6 * more)));
    while (more--) out[(*n)++] = (unsigned char)(0x80 | ((v >> (6 * more)) & 0x3F));
  }
}

unsigned char *vo_encode(void *engine, void *charset, const uint32_t *cp, size_t count, size_t *n) {
  charset_t utf8 = {NULL, UTF_8, '?'}, *c = &utf8;
  if (charset) { vo_obj *o = vo_arg(engine, charset, CHARSET); if (!o) return NULL; c = o->data; }
  unsigned char *out = malloc(count * 4 + 1);
  *n = 0;
  for (size_t i = 0; i < count; i++) {
    uint32_t v = cp[i];
    if (c->ccs) {
      ccs_t *m = c->ccs->data;
      for (uint32_t j = 0; j < m->n; j++) if (m->map[j][1] == cp[i]) { v = m->map[j][0]; break; }
    }
    put_code(out, n, c->ces, v > max_code(c->ces) ? (uint32_t)c->def : v);
  }
  return out;
}

static charset_t *cs(vo_call *c) { return c->target->type == CHARSET ? c->target->data : NULL; }
static bool charset_get(vo_call *c) {
  charset_t *s = cs(c);
  if (!s) return vo_error(c->engine, VO_INVALID_OBJECT);
  if (c->index == 0) c->ret.p = vo_ref(s->ccs);
  else c->ret.i = c->index == 1 ? s->ces : s->def;
  return true;
}
static bool charset_set(vo_call *c) {
  charset_t *s = cs(c);
  int32_t *v = ((PV *)c->params)->v;
  if (!s) return vo_error(c->engine, VO_INVALID_OBJECT);
  if (c->index == 3) { /* AddMapping */
    if (v[0] < 0 || (uint32_t)v[0] > max_code(s->ces) || v[1] < 0 || v[1] > 0x10FFFF) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    ccs_t *m = s->ccs->data;
    uint32_t j = 0;
    while (j < m->n && m->map[j][0] != (uint32_t)v[0]) j++;
    if (j == m->n) m->map = realloc(m->map, (++m->n) * 8);
    m->map[j][0] = (uint32_t)v[0], m->map[j][1] = (uint32_t)v[1];
  } else if (c->index == 6) {
    if (v[0] < CHAR8 || v[0] > UTF_8) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    s->ces = v[0];
  } else {
    if (v[0] < 0 || v[0] > 0x10FFFF) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    s->def = v[0];
  }
  c->ret.i = 1;
  return true;
}
static bool charset_convert(vo_call *c) {
  PConvert *p = c->params;
  size_t count, n;
  if (!cs(c) || !p->in_str) return vo_error(c->engine, cs(c) ? VO_INVALID_ARGUMENT : VO_INVALID_OBJECT);
  uint32_t *cp = vo_decode(c->engine, p->in, p->in_str->bytes, (size_t)p->in_str->byteCount, &count);
  if (!cp) return false;
  unsigned char *out = vo_encode(c->engine, p->out, cp, count, &n);
  bool ok = out && vo_out_string(c->engine, p->out_str, out, n);
  free(cp), free(out);
  return (c->ret.i = ok);
}

/* ---- inputs ---- */
static int kind(int type) { return (type - 104) % 4; } /* 0 float, 1 long, 2 short */
static bool structured(int type) { return type >= 108; }
static void clear_items(vo_input *in, bool keep) {
  for (uint32_t i = 0; i < in->nitems; i++) free(in->items[i].x), free(in->items[i].y), free(in->items[i].text);
  in->nitems = 0, in->depth = 0;
  if (!keep) free(in->items), in->items = NULL, in->cap = 0;
}
static void input_destroy(vo_obj *o) { clear_items(o->data, false); }
static vo_item *add_item(vo_input *in, int k) {
  if (in->nitems == in->cap) in->items = realloc(in->items, (in->cap = in->cap * 2 + 8) * sizeof *in->items);
  vo_item *it = &in->items[in->nitems++];
  memset(it, 0, sizeof *it);
  it->kind = k;
  return it;
}
static void put_num(vo_wbuf *w, int k, double v) { if (k) vo_put_u32(w, (uint32_t)(int32_t)v); else vo_put_f32(w, (float)v); }
static bool get_num(vo_rbuf *r, int k, double *v) {
  uint32_t u; float f;
  if (k ? !vo_get_u32(r, &u) : !vo_get_f32(r, &f)) return false;
  *v = k ? (double)(int32_t)u : f;
  return true;
}
static bool input_store(vo_obj *o, vo_wbuf *w) {
  vo_input *in = o->data;
  int k = kind(o->type);
  put_num(w, 0, in->resolution);
  vo_put_u32(w, (uint32_t)in->guide), vo_put_u32(w, in->guide_count), vo_put_u32(w, in->recommendations);
  for (int i = 0; i < 6; i++) put_num(w, k, in->g[i]);
  vo_put_u32(w, (uint32_t)in->depth);
  for (int i = 0; i < in->depth; i++) vo_put_u32(w, in->units[i]);
  vo_put_u32(w, in->nitems);
  for (uint32_t i = 0; i < in->nitems; i++) {
    vo_item *it = &in->items[i];
    vo_put_u32(w, (uint32_t)it->kind), vo_put_u32(w, it->unit), vo_put_u32(w, it->n);
    for (uint32_t j = 0; j < it->n; j++)
      if (it->kind == VO_ITEM_STROKE) put_num(w, k, it->x[j]), put_num(w, k, it->y[j]);
      else vo_put_u32(w, it->text[j]);
  }
  return true;
}
static bool input_load(vo_obj *o, vo_rbuf *r) {
  vo_input *in = o->data;
  int k = kind(o->type);
  uint32_t u, n;
  if (!get_num(r, 0, &in->resolution) || !vo_get_u32(r, &u) || !vo_get_u32(r, &in->guide_count) || !vo_get_u32(r, &in->recommendations)) return false;
  in->guide = (int)u;
  for (int i = 0; i < 6; i++) if (!get_num(r, k, &in->g[i])) return false;
  if (!vo_get_u32(r, &u)) return false;
  if (u > 16 || in->guide > 7) return vo_error(o->engine, VO_INVALID_OBJECT);
  for (in->depth = 0; in->depth < (int)u; in->depth++) if (!vo_get_u32(r, &in->units[in->depth])) return false;
  if (!vo_get_u32(r, &n)) return false;
  for (uint32_t i = 0; i < n; i++) {
    uint32_t kd, unit, cnt;
    if (!vo_get_u32(r, &kd) || !vo_get_u32(r, &unit) || !vo_get_u32(r, &cnt)) return false;
    if (kd < VO_ITEM_STROKE || kd > VO_ITEM_END) return vo_error(o->engine, VO_INVALID_OBJECT);
    size_t need = (size_t)cnt * (kd == VO_ITEM_STROKE ? 8 : 4);
    if ((size_t)(r->end - r->p) < need) return vo_error(o->engine, VO_PREMATURE_END_OF_DATA);
    vo_item *it = add_item(in, (int)kd);
    it->unit = unit;
    if (kd == VO_ITEM_STROKE) it->x = malloc(cnt * 8 + 8), it->y = malloc(cnt * 8 + 8);
    else it->text = malloc(cnt * 4 + 4);
    for (; it->n < cnt; it->n++)
      if (kd == VO_ITEM_STROKE ? !get_num(r, k, &it->x[it->n]) || !get_num(r, k, &it->y[it->n]) : !vo_get_u32(r, &it->text[it->n])) return false;
  }
  return true;
}

static bool input_clear(vo_call *c) {
  if (!VO_IS_INPUT(c->target->type)) return vo_error(c->engine, VO_INVALID_OBJECT);
  clear_items(c->target->data, ((PK *)c->params)->keep != 0);
  return (c->ret.i = 1);
}

static bool structured_fn(vo_call *c) {
  vo_input *in = c->target->data;
  uint32_t v = (uint32_t)((PV *)c->params)->v[0];
  if (!structured(c->target->type) || !VO_IS_INPUT(c->target->type)) return vo_error(c->engine, VO_INVALID_OBJECT);
  if (c->index == 1) {
    if (v & ~3u) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    in->recommendations = v;
  } else if (c->index == 4) {
    PString *p = c->params;
    size_t n;
    if (!p->str) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    uint32_t *text = vo_decode(c->engine, p->charset, p->str->bytes, (size_t)p->str->byteCount, &n);
    if (!text) return false;
    vo_item *it = add_item(in, VO_ITEM_STRING);
    it->text = text, it->n = (uint32_t)n;
  } else {
    if (v != 0x1000000 && (v < 0x2000000 || v > 0x2000003)) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    if (c->index == 2) {
      if (in->depth == 16) return vo_error(c->engine, VO_LIMIT_EXCEEDED);
      in->units[in->depth++] = v;
    } else {
      if (!in->depth || in->units[in->depth - 1] != v) return vo_error(c->engine, VO_UNMATCHED_INPUT_UNIT);
      in->depth--;
    }
    add_item(in, c->index == 2 ? VO_ITEM_START : VO_ITEM_END)->unit = v;
  }
  return (c->ret.i = 1);
}

static double num(vo_call *c, int i) { /* i-th 32-bit value of the parameters, after engine and target */
  int32_t v = ((PV *)c->params)->v[i];
  float f;
  memcpy(&f, &v, 4);
  return kind(c->target->type) ? v : f;
}
static double coord(const void *base, uint32_t stride, uint32_t i, int k) {
  const char *a = (const char *)base + (size_t)i * stride;
  if (k == 1) return *(const int32_t *)a;
  if (k == 2) return *(const int16_t *)a;
  return *(const float *)a;
}
static bool typed_fn(vo_call *c) { /* resolution, guide box, guide lines, multiple guide lines, stroke */
  vo_input *in = c->target->data;
  int f = c->index - (structured(c->target->type) ? 5 : 1);
  if (f == 0) {
    if (num(c, 0) <= 0) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    in->resolution = num(c, 0);
  } else if (f <= 4) {
    int n = f == 1 || f == 4 ? 4 : f == 2 ? 1 : 2;
    if (f == 1 && (num(c, 2) <= 0 || num(c, 3) <= 0)) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    in->guide = f, in->guide_count = 1;
    for (int i = 0; i < 6; i++) in->g[i] = i < n ? num(c, i) : 0;
  } else if (f <= 7) {
    uint32_t count = (uint32_t)((PV *)c->params)->v[0];
    int n = f == 5 ? 2 : f == 6 ? 3 : 5;
    if (!count || num(c, 2) <= 0) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    in->guide = f, in->guide_count = count;
    for (int i = 0; i < 6; i++) in->g[i] = i < n ? num(c, i + 1) : 0;
  } else {
    PStroke *p = c->params;
    int k = kind(c->target->type);
    if (!p->x || !p->y || !p->n) return vo_error(c->engine, VO_INVALID_ARGUMENT);
    vo_item *it = add_item(in, VO_ITEM_STROKE);
    it->x = malloc(p->n * sizeof(double)), it->y = malloc(p->n * sizeof(double));
    for (; it->n < p->n; it->n++) it->x[it->n] = coord(p->x, p->xs, it->n, k), it->y[it->n] = coord(p->y, p->ys, it->n, k);
  }
  return (c->ret.i = 1);
}

/* ---- IAttachTarget and IInputConsumer, for types with the hooks ---- */
static bool attach_fn(vo_call *c) {
  vo_obj *t = c->target, *o = NULL;
  if (!vo_type_of(t)->attach_ok) return vo_error(c->engine, VO_INVALID_OBJECT);
  if (c->index <= 1 && !(o = vo_arg(c->engine, ((PO *)c->params)->obj, VO_ANY_TYPE))) return false;
  int i = 0;
  while (o && i < t->nlinks && t->links[i] != o) i++;
  if (c->index == 0) {
    if (i < t->nlinks) return vo_error(c->engine, VO_INVALID_STATE);
    if (!vo_type_of(t)->attach_ok(t, o)) return false;
    t->links = realloc(t->links, (t->nlinks + 1) * sizeof *t->links);
    vo_keep(t->links[t->nlinks++] = o);
  } else if (c->index == 1) {
    if (i == t->nlinks) return vo_error(c->engine, VO_NO_SUCH_ELEMENT);
    memmove(t->links + i, t->links + i + 1, (--t->nlinks - i) * sizeof *t->links);
    vo_drop(o);
  } else if (c->index == 2) {
    c->ret.i = t->nlinks;
    return true;
  } else {
    uint32_t at = ((PI *)c->params)->index;
    if (at >= (uint32_t)t->nlinks) return vo_error(c->engine, VO_INDEX_OUT_OF_BOUNDS);
    c->ret.p = vo_ref(t->links[at]);
    return true;
  }
  return (c->ret.i = 1);
}

static bool consumer_fn(vo_call *c) {
  vo_obj *t = c->target, *src = NULL;
  if (!vo_type_of(t)->source_ok) return vo_error(c->engine, VO_INVALID_OBJECT);
  if (c->index == 2) {
    c->ret.p = t->source ? vo_ref(t->source) : NULL;
    return true;
  }
  if (c->index == 1) {
    void *h = ((PO *)c->params)->obj;
    if (h && (!(src = vo_arg(c->engine, h, VO_ANY_TYPE)) || !vo_type_of(t)->source_ok(t, src))) return false;
    if (src) vo_keep(src);
    if (t->source) vo_drop(t->source);
    t->source = src;
  }
  return (c->ret.i = 1);
}

__attribute__((constructor)) static void define_objects(void) {
  vo_def_type(&(vo_type){.id = CCS, .service = "engine", .data_size = sizeof(ccs_t), .concrete = true,
    .destroy = ccs_destroy, .store = ccs_store, .load = ccs_load});
  vo_def_type(&(vo_type){.id = CHARSET, .service = "engine", .data_size = sizeof(charset_t), .concrete = true,
    .create = charset_create, .create_ex = charset_create_ex, .destroy = charset_destroy, .store = charset_store, .load = charset_load});
  for (int t = 102; t <= 110; t++)
    vo_def_type(&(vo_type){.id = t, .service = "engine", .data_size = sizeof(vo_input), .concrete = VO_IS_INPUT(t),
      .destroy = input_destroy, .store = input_store, .load = input_load});
  vo_def_fn(151, 0, CHARSET, sizeof(P0), charset_get);
  vo_def_fn(151, 1, CHARSET, sizeof(P0), charset_get);
  vo_def_fn(151, 2, CHARSET, sizeof(P0), charset_get);
  vo_def_fn(151, 3, CHARSET, sizeof(P0) + 8, charset_set);
  vo_def_fn(151, 6, CHARSET, sizeof(P0) + 8, charset_set);
  vo_def_fn(151, 7, CHARSET, sizeof(P0) + 8, charset_set);
  vo_def_fn(151, 10, CHARSET, sizeof(PConvert), charset_convert);
  vo_def_fn(154, 0, VO_ANY_TYPE, sizeof(PK), input_clear);
  vo_def_fn(159, 1, VO_ANY_TYPE, sizeof(P0) + 8, structured_fn);
  vo_def_fn(159, 2, VO_ANY_TYPE, sizeof(P0) + 8, structured_fn);
  vo_def_fn(159, 3, VO_ANY_TYPE, sizeof(P0) + 8, structured_fn);
  vo_def_fn(159, 4, VO_ANY_TYPE, sizeof(PString), structured_fn);
  /* typed inputs: interface -> type; sizes of resolution, box, lines 1-3, multiple lines 1-3, stroke */
  static const int ifaces[6][2] = {{156, 104}, {157, 105}, {158, 106}, {160, 108}, {161, 109}, {162, 110}};
  static const unsigned sizes[9] = {24, 32, 24, 24, 32, 32, 32, 40, sizeof(PStroke)};
  for (int i = 0; i < 6; i++)
    for (int f = 0; f < 9; f++) vo_def_fn(ifaces[i][0], f + (i < 3 ? 1 : 5), ifaces[i][1], sizes[f], typed_fn);
  for (int f = 0; f < 4; f++) vo_def_fn(152, f, VO_ANY_TYPE, f == 2 ? sizeof(P0) : sizeof(PO), attach_fn);
  for (int f = 0; f < 3; f++) vo_def_fn(163, f, VO_ANY_TYPE, f == 2 ? sizeof(P0) : f ? sizeof(PO) : sizeof(PK), consumer_fn);
}
