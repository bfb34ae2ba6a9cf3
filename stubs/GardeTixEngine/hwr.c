/* Stand-in for GardeTixEngine.dll, recognition part (com.prilatro.gardetix.hwr): a plain replacement
 * so the project's code can run here, behind the same certificate check as engine.c. It is no real
 * handwriting recognizer: alphabet knowledge is a list of symbols, each with an optional prototype
 * stroke, loaded in this stand-in's own format (see alphabet_load); a recognizer compares every
 * stroke of its source with the prototypes (resampled, centred, scaled), groups strokes into words
 * by their horizontal gaps, and ranks symbol combinations, or the words of the attached compiled
 * lexicons and lexical units (a small regex engine) when there are any. Subset knowledge filters
 * symbols, archives hold resources, the digital text matcher checks text against the attached
 * vocabularies, and the writer adaptation trainer turns labelled strokes into a new alphabet. */
#include <ctype.h>
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include "hwr.h"

enum { T_HWCTX = 300, T_RECOGNIZER, T_UREC, T_SREC, T_TRAINER, T_WAT, T_MATCHER, T_RESOURCE, T_ALPHABET,
       T_CURSIVE, T_HANDPRINTED, T_ISOLATED, T_LINGUISTIC, T_VOCABULARY, T_LEXUNIT, T_LEXICON, T_OOL, T_GRAMMAR,
       T_SUBSET, T_ARCHIVE, T_WORDIT, T_RESULT, T_CANDIT, T_SEGIT };
enum { I_LEXUNIT = 350, I_LEXICON, I_SUBSET, I_WORDIT, I_RESULT, I_CANDIT, I_SEGIT, I_TRAINER, I_MATCHER,
       I_ALPHABET = 400, I_RESULT_PROVIDER, I_TRAINING_PROVIDER };
enum { I_ITERATOR = 150, I_COMPILABLE = 153, I_RUNNABLE = 164 };
enum { P_SPEED_QUALITY = 0x12C0000, P_MODE = 0x12D0000, P_CHAR_LIST, P_WORD_LIST, P_TEXT_LIST, P_DISCARD_CASE,
       P_MULTIPLE_LINES = 0x12E0000, P_FREQ_SCALE = 0x1390000, P_RESERVED_PATHS, P_CASING_RULES, P_PATH_LIMIT };

/* ---- text: UTF-8 <-> code points ---- */
int utf8_decode(const unsigned char *s, int len, int *out)
{
    int n = 0;
    for (int i = 0; i < len; n++) {
        unsigned c = s[i];
        int k = c < 0x80 ? 0 : c < 0xE0 ? 1 : c < 0xF0 ? 2 : 3;
        c = k == 0 ? c : k == 1 ? c & 0x1F : k == 2 ? c & 0x0F : c & 0x07;
        for (i++; k > 0 && i < len; k--, i++) c = (c << 6) | (s[i] & 0x3F);
        if (out) out[n] = (int)c;
    }
    return n;
}

int utf8_encode(const int *cp, int n, char *out)
{
    int len = 0;
    for (int i = 0; i < n; i++) {
        unsigned c = (unsigned)cp[i];
        char b[4]; int k;
        if (c < 0x80) { b[0] = c; k = 1; }
        else if (c < 0x800) { b[0] = 0xC0 | c >> 6; b[1] = 0x80 | (c & 0x3F); k = 2; }
        else if (c < 0x10000) { b[0] = 0xE0 | c >> 12; b[1] = 0x80 | ((c >> 6) & 0x3F); b[2] = 0x80 | (c & 0x3F); k = 3; }
        else { b[0] = 0xF0 | c >> 18; b[1] = 0x80 | ((c >> 12) & 0x3F); b[2] = 0x80 | ((c >> 6) & 0x3F); b[3] = 0x80 | (c & 0x3F); k = 4; }
        if (out) memcpy(out + len, b, k);
        len += k;
    }
    return len;
}

/* ---- lexical unit regexes: parsed to a small tree, matched by backtracking over code points ----
 * Syntax: literals, '.', [set] with ranges and ^, ( ), |, * + ?, {name} references to earlier
 * definitions or imported vocabularies, \ escapes. */
enum { RX_EMPTY, RX_LIT, RX_ANY, RX_SET, RX_REF, RX_CAT, RX_ALT, RX_STAR };
typedef struct RxNode {
    int kind, c, neg, nset;
    int *set;                 /* pairs lo,hi */
    struct RxNode *a, *b;     /* children */
    struct Vocab *ref;        /* RX_REF target: an imported vocabulary */
    struct RxNode *def;       /* or a named definition */
} RxNode;

typedef struct RxParse {
    const int *p; int i, n, err;
    struct Vocab *owner;
} RxParse;

static int vocab_lookup(struct Vocab *v, const int *name, int len, struct Vocab **ref, RxNode **def);

static RxNode *rx_new(int kind, RxNode *a, RxNode *b)
{
    RxNode *r = calloc(1, sizeof *r);
    r->kind = kind; r->a = a; r->b = b;
    return r;
}

static void rx_free(RxNode *r)
{
    if (!r) return;
    rx_free(r->a);
    rx_free(r->b);
    free(r->set);
    free(r);
}

static RxNode *rx_alt(RxParse *ps);

static RxNode *rx_atom(RxParse *ps)
{
    int c = ps->p[ps->i++];
    if (c == '(') {
        RxNode *r = rx_alt(ps);
        if (ps->err) return r;
        if (ps->i >= ps->n || ps->p[ps->i] != ')') { ps->err = VO_REGEX_SUBEXP_IMBALANCE; return r; }
        ps->i++;
        return r;
    }
    if (c == ')') { ps->err = VO_REGEX_SUBEXP_IMBALANCE; return NULL; }
    if (c == ']') { ps->err = VO_REGEX_UNMATCHED_CLOSE_SET; return NULL; }
    if (c == '}') { ps->err = VO_REGEX_UNMATCHED_CLOSE_REF; return NULL; }
    if (c == '*' || c == '+' || c == '?') { ps->err = VO_REGEX_UNESCAPED_OPERATOR; return NULL; }
    if (c == '.') return rx_new(RX_ANY, NULL, NULL);
    if (c == '\\') {
        if (ps->i >= ps->n) { ps->err = VO_REGEX_TRAILING_ESCAPE; return NULL; }
        RxNode *r = rx_new(RX_LIT, NULL, NULL);
        r->c = ps->p[ps->i++];
        return r;
    }
    if (c == '[') {
        RxNode *r = rx_new(RX_SET, NULL, NULL);
        r->set = malloc(sizeof(int) * 2 * (ps->n - ps->i + 1));
        if (ps->i < ps->n && ps->p[ps->i] == '^') { r->neg = 1; ps->i++; }
        while (ps->i < ps->n && ps->p[ps->i] != ']') {
            int lo = ps->p[ps->i++], hi = lo;
            if (lo == '\\') {
                if (ps->i >= ps->n) { ps->err = VO_REGEX_TRAILING_ESCAPE; return r; }
                lo = hi = ps->p[ps->i++];
            }
            if (ps->i + 1 < ps->n && ps->p[ps->i] == '-' && ps->p[ps->i + 1] != ']') { hi = ps->p[ps->i + 1]; ps->i += 2; }
            r->set[2 * r->nset] = lo; r->set[2 * r->nset + 1] = hi; r->nset++;
        }
        if (ps->i >= ps->n) { ps->err = VO_REGEX_UNMATCHED_OPEN_SET; return r; }
        ps->i++;
        return r;
    }
    if (c == '{') {
        int start = ps->i;
        while (ps->i < ps->n && ps->p[ps->i] != '}') ps->i++;
        if (ps->i >= ps->n) { ps->err = VO_REGEX_UNMATCHED_OPEN_REF; return NULL; }
        RxNode *r = rx_new(RX_REF, NULL, NULL);
        if (!vocab_lookup(ps->owner, ps->p + start, ps->i - start, &r->ref, &r->def)) ps->err = VO_REGEX_INVALID_REFERENCE;
        ps->i++;
        return r;
    }
    if (c < 0x20) { ps->err = VO_REGEX_INVALID_CHARACTER; return NULL; }
    RxNode *r = rx_new(RX_LIT, NULL, NULL);
    r->c = c;
    return r;
}

static RxNode *rx_cat(RxParse *ps)
{
    RxNode *r = NULL;
    while (!ps->err && ps->i < ps->n && ps->p[ps->i] != '|' && ps->p[ps->i] != ')') {
        RxNode *a = rx_atom(ps);
        while (!ps->err && ps->i < ps->n && (ps->p[ps->i] == '*' || ps->p[ps->i] == '+' || ps->p[ps->i] == '?')) {
            int op = ps->p[ps->i++];
            if (op == '*') a = rx_new(RX_STAR, a, NULL);
            else if (op == '?') a = rx_new(RX_ALT, a, rx_new(RX_EMPTY, NULL, NULL));
            else { a = rx_new(RX_STAR, a, NULL); a->c = 1; }
        }
        r = r ? rx_new(RX_CAT, r, a) : a;
    }
    return r ? r : rx_new(RX_EMPTY, NULL, NULL);
}

static RxNode *rx_alt(RxParse *ps)
{
    RxNode *r = rx_cat(ps);
    while (!ps->err && ps->i < ps->n && ps->p[ps->i] == '|') {
        ps->i++;
        r = rx_new(RX_ALT, r, rx_cat(ps));
    }
    return r;
}

typedef struct Cont { RxNode *nd; struct Cont *next; int pos; } Cont;
static int rx_m(RxNode *r, const int *s, int n, int i, Cont *k);
static int vocab_at(struct Vocab *v, const int *s, int n, int i, Cont *k);

static int rx_k(const int *s, int n, int i, Cont *k)
{
    if (!k) return i == n;
    if (k->pos < 0) return rx_m(k->nd, s, n, i, k->next);
    if (i == k->pos) return 0;                      /* a loop that consumed nothing */
    Cont c = { k->nd, k->next, i };
    return rx_m(k->nd->a, s, n, i, &c) || rx_k(s, n, i, k->next);
}

static int rx_m(RxNode *r, const int *s, int n, int i, Cont *k)
{
    switch (r->kind) {
    case RX_EMPTY: return rx_k(s, n, i, k);
    case RX_LIT: return i < n && s[i] == r->c && rx_k(s, n, i + 1, k);
    case RX_ANY: return i < n && rx_k(s, n, i + 1, k);
    case RX_SET: {
        if (i >= n) return 0;
        int in = 0;
        for (int j = 0; j < r->nset; j++) in |= s[i] >= r->set[2 * j] && s[i] <= r->set[2 * j + 1];
        return (in ^ r->neg) && rx_k(s, n, i + 1, k);
    }
    case RX_CAT: { Cont c = { r->b, k, -1 }; return rx_m(r->a, s, n, i, &c); }
    case RX_ALT: return rx_m(r->a, s, n, i, k) || rx_m(r->b, s, n, i, k);
    case RX_STAR: { Cont c = { r, k, i }; return rx_m(r->a, s, n, i, &c) || (!r->c && rx_k(s, n, i, k)); }
    default: return r->def ? rx_m(r->def, s, n, i, k) : vocab_at(r->ref, s, n, i, k);
    }
}

/* ---- vocabularies: a lexicon is a word list, a lexical unit a main regex over named parts ---- */
typedef struct Def { int *name; int nlen; char *src; RxNode *rx; struct Vocab *vocab; void *obj; float freq; } Def;
typedef struct Vocab {
    int lexical, compiled, retrieval;
    int nwords, **words, *wlen;            /* lexicon words, as code points */
    int ndefs; Def *defs;                  /* lexical unit parts */
    char *main_src; RxNode *main; float main_freq;
} Vocab;

static int vocab_lookup(Vocab *v, const int *name, int len, Vocab **ref, RxNode **def)
{
    for (int i = 0; i < v->ndefs; i++)
        if (v->defs[i].nlen == len && !memcmp(v->defs[i].name, name, len * sizeof(int))) {
            *ref = v->defs[i].vocab; *def = v->defs[i].rx;
            return 1;
        }
    return 0;
}

static int vocab_at(Vocab *v, const int *s, int n, int i, Cont *k)
{
    if (v->lexical) return v->main && rx_m(v->main, s, n, i, k);
    for (int w = 0; w < v->nwords; w++)
        if (i + v->wlen[w] <= n && !memcmp(s + i, v->words[w], v->wlen[w] * sizeof(int)) && rx_k(s, n, i + v->wlen[w], k)) return 1;
    return 0;
}

bool hwr_accepts(Vocab *v, const int *cps, int n) { return vocab_at(v, cps, n, 0, NULL); }

static void vocab_add_word(Vocab *v, const int *cps, int n)
{
    for (int w = 0; w < v->nwords; w++)
        if (v->wlen[w] == n && !memcmp(v->words[w], cps, n * sizeof(int))) return;
    v->words = realloc(v->words, (v->nwords + 1) * sizeof(int *));
    v->wlen = realloc(v->wlen, (v->nwords + 1) * sizeof(int));
    v->words[v->nwords] = malloc((n + 1) * sizeof(int));
    memcpy(v->words[v->nwords], cps, n * sizeof(int));
    v->wlen[v->nwords++] = n;
}

/* parses src (UTF-8) into a tree; 0 or the engine's regex error */
static int vocab_parse(Vocab *v, const char *src, int len, RxNode **out)
{
    int *cps = malloc((len + 1) * sizeof(int));
    RxParse ps = { cps, 0, utf8_decode((const unsigned char *)src, len, cps), 0, v };
    RxNode *r = rx_alt(&ps);
    if (!ps.err && ps.i < ps.n) ps.err = VO_REGEX_SUBEXP_IMBALANCE;   /* a ')' left over */
    free(cps);
    if (ps.err) { rx_free(r); return ps.err; }
    *out = r;
    return 0;
}

static void vocab_clear(Vocab *v)
{
    for (int w = 0; w < v->nwords; w++) free(v->words[w]);
    for (int d = 0; d < v->ndefs; d++) {
        Def *df = &v->defs[d];
        free(df->name); free(df->src); rx_free(df->rx);
        if (df->obj) vo_drop(df->obj);
        else if (df->vocab) { vocab_clear(df->vocab); free(df->vocab); }
    }
    free(v->words); free(v->wlen); free(v->defs); free(v->main_src); rx_free(v->main);
    int lexical = v->lexical;
    memset(v, 0, sizeof *v);
    v->lexical = lexical;
}

/* adds a part: a regex (src) or a vocabulary (voc, owned when obj is NULL); 0 or an error */
static int vocab_define(Vocab *v, const char *name, int nlen, const char *src, int slen, Vocab *voc, void *obj, float freq)
{
    RxNode *rx = NULL;
    int *cps = malloc((nlen + 1) * sizeof(int)), n = utf8_decode((const unsigned char *)name, nlen, cps);
    Vocab *r; RxNode *d;
    if (n == 0 || vocab_lookup(v, cps, n, &r, &d)) { free(cps); return VO_INVALID_ARGUMENT; }
    int err = src ? vocab_parse(v, src, slen, &rx) : 0;
    if (err) { free(cps); return err; }
    v->defs = realloc(v->defs, (v->ndefs + 1) * sizeof(Def));
    Def *df = &v->defs[v->ndefs++];
    df->name = cps; df->nlen = n; df->rx = rx; df->vocab = voc; df->obj = obj; df->freq = freq;
    df->src = NULL;
    if (src) { df->src = malloc(slen + 1); memcpy(df->src, src, slen); df->src[slen] = 0; }
    return 0;
}

static void put_str(vo_wbuf *w, const char *s, int n)
{
    if (n < 0) n = (int)strlen(s);
    vo_put_u32(w, n); vo_put(w, s, n);
}

static char *get_str(vo_rbuf *r, int *len)
{
    uint32_t n;
    if (!vo_get_u32(r, &n)) return NULL;
    if (n > (size_t)(r->end - r->p)) { vo_error(r->engine, VO_PREMATURE_END_OF_DATA); return NULL; }
    char *s = malloc(n + 1);
    vo_get(r, s, n); s[n] = 0;
    if (len) *len = (int)n;
    return s;
}

static void vocab_store(vo_wbuf *w, const Vocab *v)
{
    vo_put_u32(w, v->lexical); vo_put_u32(w, v->compiled); vo_put_u32(w, v->retrieval);
    vo_put_u32(w, v->nwords);
    for (int i = 0; i < v->nwords; i++) {
        char *s = malloc(v->wlen[i] * 4 + 1);
        put_str(w, s, utf8_encode(v->words[i], v->wlen[i], s));
        free(s);
    }
    vo_put_u32(w, v->ndefs);
    for (int i = 0; i < v->ndefs; i++) {
        const Def *df = &v->defs[i];
        char *s = malloc(df->nlen * 4 + 1);
        put_str(w, s, utf8_encode(df->name, df->nlen, s));
        free(s);
        vo_put_f32(w, df->freq);
        vo_put_u32(w, df->src ? 0 : 1);
        if (df->src) put_str(w, df->src, -1); else vocab_store(w, df->vocab);
    }
    vo_put_u32(w, v->main_src != NULL);
    if (v->main_src) { put_str(w, v->main_src, -1); vo_put_f32(w, v->main_freq); }
}

/* the stored form above: flags, words, parts (a regex, or a vocabulary inline), main regex */
static bool vocab_load(vo_rbuf *r, Vocab *v)
{
    uint32_t f[4], n, kind;
    if (!vo_get_u32(r, &f[0]) || !vo_get_u32(r, &f[1]) || !vo_get_u32(r, &f[2]) || !vo_get_u32(r, &n)) return false;
    v->lexical = f[0]; v->compiled = f[1]; v->retrieval = f[2];
    for (uint32_t i = 0; i < n; i++) {
        int len; char *s = get_str(r, &len);
        if (!s) return false;
        int *cps = malloc((len + 1) * sizeof(int));
        vocab_add_word(v, cps, utf8_decode((unsigned char *)s, len, cps));
        free(cps); free(s);
    }
    if (!vo_get_u32(r, &n)) return false;
    for (uint32_t i = 0; i < n; i++) {
        int nlen, slen = 0, err = 1; char *src = NULL, *name = get_str(r, &nlen); Vocab *voc = NULL; float freq;
        if (name && vo_get_f32(r, &freq) && vo_get_u32(r, &kind)) {
            if (kind == 0) src = get_str(r, &slen);
            else { voc = calloc(1, sizeof *voc); if (!vocab_load(r, voc)) { vocab_clear(voc); free(voc); voc = NULL; } }
            if (src || voc) err = vocab_define(v, name, nlen, src, slen, voc, NULL, freq);
            if (err > 1) vo_error(r->engine, err);
        }
        if (err && voc) { vocab_clear(voc); free(voc); }
        free(name); free(src);
        if (err) return false;
    }
    if (!vo_get_u32(r, &n)) return false;
    if (n) {
        int len, err;
        if (!(v->main_src = get_str(r, &len)) || !vo_get_f32(r, &v->main_freq)) return false;
        if ((err = vocab_parse(v, v->main_src, len, &v->main))) return vo_error(r->engine, err);
    }
    return true;
}

/* ---- shapes: a stroke or a prototype becomes NP points along its path, centred and scaled ---- */
static void shape_make(const float *x, const float *y, int n, Shape *o)
{
    float len = 0, cx = 0, cy = 0, minx = x[0], maxx = x[0], miny = y[0], maxy = y[0];
    for (int i = 1; i < n; i++) len += hypotf(x[i] - x[i - 1], y[i] - y[i - 1]);
    for (int k = 0, i = 0; k < NP; k++) {            /* walk the path to NP evenly spaced points */
        float want = len * k / (NP - 1), at = 0;
        for (i = 0; i + 1 < n; i++) {
            float d = hypotf(x[i + 1] - x[i], y[i + 1] - y[i]);
            if (at + d >= want && d > 0) { float t = (want - at) / d; o->x[k] = x[i] + t * (x[i + 1] - x[i]); o->y[k] = y[i] + t * (y[i + 1] - y[i]); break; }
            at += d;
        }
        if (i + 1 >= n) { o->x[k] = x[n - 1]; o->y[k] = y[n - 1]; }
    }
    for (int k = 0; k < NP; k++) {
        cx += o->x[k] / NP; cy += o->y[k] / NP;
        minx = fminf(minx, o->x[k]); maxx = fmaxf(maxx, o->x[k]);
        miny = fminf(miny, o->y[k]); maxy = fmaxf(maxy, o->y[k]);
    }
    float scale = fmaxf(maxx - minx, maxy - miny);
    if (scale <= 0) scale = 1;
    for (int k = 0; k < NP; k++) { o->x[k] = (o->x[k] - cx) / scale; o->y[k] = (o->y[k] - cy) / scale; }
}

/* 1 for the same shape, falling towards 0 as the mean point distance grows */
float hwr_score(const Shape *a, const Shape *b)
{
    float d = 0;
    for (int k = 0; k < NP; k++) d += hypotf(a->x[k] - b->x[k], a->y[k] - b->y[k]);
    return 1.0f / (1.0f + 4.0f * d / NP);
}

/* ---- recognition: strokes -> characters -> words -> texts ---- */
typedef struct HCand { char *label; float score; int nseg; struct HSeg *segs; } HCand;
typedef struct HSeg { RangeEl range; int selected; float score; int ncand; HCand *cands; } HSeg;


typedef struct { int *pick; float score; char *label; } WordCand;

char *hwr_strdup(const char *s) { size_t n = strlen(s) + 1; char *r = malloc(n); memcpy(r, s, n); return r; }

static int cmp_wc(const void *a, const void *b)
{
    const WordCand *x = a, *y = b;
    return x->score < y->score ? 1 : x->score > y->score ? -1 : strcmp(x->label, y->label);
}


/* sc: scores[glyph][symbol]; words are glyphs a..b-1 */
static int word_add(WordCand **list, int *n, int *cap, const Sym *sym, const float *sc, int nsym, int a, int m, const int *pick)
{
    char buf[1024]; int len = 0; float s = 0;
    for (int p = 0; p < m; p++) {
        int l = (int)strlen(sym[pick[p]].text);
        if (len + l >= (int)sizeof buf) return 0;
        memcpy(buf + len, sym[pick[p]].text, l); len += l;
        s += sc[(a + p) * nsym + pick[p]];
    }
    buf[len] = 0;
    for (int i = 0; i < *n; i++) if (!strcmp((*list)[i].label, buf)) return 0;
    if (*n == *cap) { *cap = *cap * 2 + 8; *list = realloc(*list, *cap * sizeof **list); }
    WordCand *w = &(*list)[(*n)++];
    w->pick = malloc(m * sizeof(int)); memcpy(w->pick, pick, m * sizeof(int));
    w->score = s / m; w->label = hwr_strdup(buf);
    return 1;
}

static int cmp_sc_desc(const float *sc, int a, int b) { return sc[a] < sc[b] || (sc[a] == sc[b] && a > b); }

/* Candidates for the word made of glyphs a..a+m-1: words of the attached vocabularies when any
 * fits, else the best symbol combinations; best first, at most keep. */
static WordCand *word_cands(const Sym *sym, int nsym, const float *sc, int a, int m,
                            struct Vocab **voc, int nvoc, int keep, int *nout)
{
    WordCand *in = NULL, *out = NULL; int nin = 0, cin = 0, nfree = 0, cfree = 0;
    int *pick = malloc(m * sizeof(int)), *cps = malloc(m * 8 * sizeof(int));
    for (int v = 0; v < nvoc; v++)                    /* lexicon words of this length */
        for (int w = 0; w < voc[v]->nwords; w++) {
            if (voc[v]->wlen[w] != m) continue;
            int p;
            for (p = 0; p < m; p++) {
                int j;
                for (j = 0; j < nsym && sym[j].cp != voc[v]->words[w][p]; j++) ;
                if (j == nsym) break;
                pick[p] = j;
            }
            if (p == m) word_add(&in, &nin, &cin, sym, sc, nsym, a, m, pick);
        }
    int K = nsym < 3 ? nsym : 3;
    if (m > 7) K = m > 12 ? 1 : (K < 2 ? K : 2);
    int *ord = malloc(m * K * sizeof(int));
    for (int p = 0; p < m; p++)                      /* the K best symbols at each place */
        for (int k = 0; k < K; k++) {
            int best = -1;
            for (int j = 0; j < nsym; j++) {
                int used = 0;
                for (int q = 0; q < k; q++) used |= ord[p * K + q] == j;
                if (!used && (best < 0 || cmp_sc_desc(sc + (a + p) * nsym, best, j))) best = j;
            }
            ord[p * K + k] = best;
        }
    int *ctr = calloc(m, sizeof(int));
    for (int guard = 0; guard < 4096; guard++) {
        int n = 0;
        for (int p = 0; p < m; p++) {
            pick[p] = ord[p * K + ctr[p]];
            n += utf8_decode((const unsigned char *)sym[pick[p]].text, (int)strlen(sym[pick[p]].text), cps + n);
        }
        int ok = 0;
        for (int v = 0; v < nvoc && !ok; v++) ok = hwr_accepts(voc[v], cps, n);
        if (ok) word_add(&in, &nin, &cin, sym, sc, nsym, a, m, pick);
        else word_add(&out, &nfree, &cfree, sym, sc, nsym, a, m, pick);
        int p = m - 1;
        while (p >= 0 && ++ctr[p] == K) ctr[p--] = 0;
        if (p < 0) break;
    }
    free(ctr); free(ord); free(cps); free(pick);
    WordCand *res = nin ? in : out; int n = nin ? nin : nfree;
    WordCand *drop = nin ? out : in; int nd = nin ? nfree : nin;
    for (int i = 0; i < nd; i++) { free(drop[i].pick); free(drop[i].label); }
    free(drop);
    qsort(res, n, sizeof *res, cmp_wc);
    for (int i = keep; i < n; i++) { free(res[i].pick); free(res[i].label); }
    *nout = n < keep ? n : keep;
    return res;
}

/* everything of one result lives in one arena, freed at once */
typedef struct Blk { struct Blk *next; double data[]; } Blk;
static void *ar_alloc(Blk **ar, size_t n)
{
    Blk *b = calloc(1, sizeof(Blk) + n);
    b->next = *ar; *ar = b;
    return b->data;
}
static char *ar_str(Blk **ar, const char *s) { char *r = ar_alloc(ar, strlen(s) + 1); strcpy(r, s); return r; }
static void ar_free(Blk *ar) { while (ar) { Blk *n = ar->next; free(ar); ar = n; } }

RangeEl hwr_range(const Glyph *a, const Glyph *b)
{
    RangeEl r = { { a->unit, a->comp, a->item }, { b->unit, b->comp, b->item + b->npts - 1 } };
    return r;
}

int hwr_word_starts(const Glyph *g, int ng, int *start)
{
    float size = 0; int nw = 0, ns = 0;
    for (int i = 0; i < ng; i++) if (g[i].text < 0) { size += g[i].size; ns++; }
    size = ns ? size / ns : 0;
    for (int i = 0; i < ng; i++)                      /* a new word at a break or a wide gap */
        if (i == 0 || g[i].brk || (g[i].text < 0 && g[i - 1].text < 0 && g[i].cx - g[i - 1].cx > 2 * size)) start[nw++] = i;
    start[nw] = ng;
    return nw;
}

/* Text candidates (at most T) for the glyphs, with word segments (W candidates each) and
 * character segments (C candidates each); scores against the symbols' shapes. */
static HCand *recognize(Blk **ar, const Glyph *g, int ng, const Sym *sym, int nsym,
                        struct Vocab **voc, int nvoc, int C, int W, int T, int *ntext)
{
    float *sc = malloc((ng * nsym + 1) * sizeof(float));
    for (int i = 0; i < ng; i++)
        for (int j = 0; j < nsym; j++)
            sc[i * nsym + j] = g[i].text >= 0 ? (sym[j].cp == g[i].text) : sym[j].has_shape ? hwr_score(&g[i].shape, &sym[j].shape) : 0;
    int *start = malloc((ng + 1) * sizeof(int)), nw = hwr_word_starts(g, ng, start);
    HSeg *words = ar_alloc(ar, (nw + 1) * sizeof(HSeg));
    int *alt = malloc((nw + 1) * sizeof(int)), nalt = 0;
    for (int w = 0; w < nw; w++) {
        int a = start[w], m = start[w + 1] - a, nc;
        WordCand *wc = word_cands(sym, nsym, sc, a, m, voc, nvoc, W, &nc);
        HSeg *ws = &words[w];
        ws->range = hwr_range(&g[a], &g[a + m - 1]);
        ws->ncand = nc;
        ws->cands = ar_alloc(ar, (nc + 1) * sizeof(HCand));
        for (int c = 0; c < nc; c++) {
            HCand *hc = &ws->cands[c];
            hc->label = ar_str(ar, wc[c].label); hc->score = wc[c].score;
            hc->nseg = m; hc->segs = ar_alloc(ar, m * sizeof(HSeg));
            for (int p = 0; p < m; p++) {               /* character segments */
                const float *s = sc + (a + p) * nsym;
                int chosen = wc[c].pick[p], k = 0, top[64];
                int cc = C < 1 ? 1 : C > 64 ? 64 : C;
                for (; k < cc && k < nsym; k++) {
                    int best = -1;
                    for (int j = 0; j < nsym; j++) {
                        int used = 0;
                        for (int q = 0; q < k; q++) used |= top[q] == j;
                        if (!used && (best < 0 || cmp_sc_desc(s, best, j))) best = j;
                    }
                    top[k] = best;
                }
                int sel = -1;
                for (int q = 0; q < k; q++) if (top[q] == chosen) sel = q;
                if (sel < 0) top[sel = k - 1] = chosen;
                HSeg *cs = &hc->segs[p];
                cs->range = hwr_range(&g[a + p], &g[a + p]);
                cs->selected = sel; cs->score = s[chosen]; cs->ncand = k;
                cs->cands = ar_alloc(ar, k * sizeof(HCand));
                for (int q = 0; q < k; q++) { cs->cands[q].label = ar_str(ar, sym[top[q]].text); cs->cands[q].score = s[top[q]]; }
            }
            free(wc[c].pick); free(wc[c].label);
        }
        free(wc);
        ws->score = nc ? ws->cands[0].score : 0;
        if (nc > 1) alt[nalt++] = w;
    }
    for (int i = 1; i < nalt; i++)                    /* alternatives by smallest loss first */
        for (int j = i; j > 0; j--) {
            HSeg *x = &words[alt[j - 1]], *y = &words[alt[j]];
            if (x->cands[0].score - x->cands[1].score > y->cands[0].score - y->cands[1].score) { int t = alt[j]; alt[j] = alt[j - 1]; alt[j - 1] = t; } else break;
        }
    int nt = nw == 0 ? 0 : (1 + nalt < T ? 1 + nalt : T);
    HCand *texts = ar_alloc(ar, (nt + 1) * sizeof(HCand));
    for (int t = 0; t < nt; t++) {
        HCand *tc = &texts[t];
        tc->nseg = nw; tc->segs = ar_alloc(ar, nw * sizeof(HSeg));
        size_t len = 1; float s = 0;
        for (int w = 0; w < nw; w++) {
            tc->segs[w] = words[w];
            tc->segs[w].selected = (t > 0 && alt[t - 1] == w) ? 1 : 0;
            if (words[w].ncand) {
                tc->segs[w].score = words[w].cands[tc->segs[w].selected].score;
                len += strlen(words[w].cands[tc->segs[w].selected].label) + 1;
            }
            s += tc->segs[w].score / nw;
        }
        tc->label = ar_alloc(ar, len); tc->score = s;
        for (int w = 0; w < nw; w++) {
            if (w) strcat(tc->label, " ");
            if (words[w].ncand) strcat(tc->label, words[w].cands[tc->segs[w].selected].label);
        }
    }
    free(alt); free(start); free(sc);
    *ntext = nt;
    return texts;
}

/* ---- engine objects ---- */
typedef struct { int n; Sym *sym; } Alphabet;
typedef struct { bool all; int n; int *cps; } Subset;                  /* enabled = all xor listed */
typedef struct { vo_obj *result; } Recognizer;
typedef struct { int n, used; char **labels; Shape *shapes; vo_obj *result; } Trainer;
typedef struct { vo_obj *lex; int pos; } WordIt;
typedef struct { Blk *ar; HCand *texts; int ntext; } Result;
typedef struct { vo_obj *owner; HCand *c; int n, pos; } CandIt;
typedef struct { vo_obj *owner; HSeg *s; int n, pos; } SegIt;
#define PL(o, T) ((T *)(o)->data)

typedef struct { void *engine, *target; } PTarget;
typedef struct { void *engine, *target, *charset; vo_string *str; } PText;
typedef struct { void *engine, *target; uint32_t index; void *charset; vo_string *str; } PSymbolAt;
typedef struct { void *engine, *target, *opCharset, *symCharset; vo_string *name, *regex; float freq; } PRegex;
typedef struct { void *engine, *target, *opCharset, *symCharset; vo_string *regex; float freq; } PMainRegex;
typedef struct { void *engine, *target, *charset; vo_string *name; void *vocabulary; float freq; } PImport;
typedef struct { void *engine, *target; RangeOut *range; } PRange;
typedef struct { void *engine, *target, *progress, *param; } PRun;

static bool is_vocab_type(int t) { return t == T_LEXUNIT || t == T_LEXICON; }
static bool is_alphabet_type(int t) { return t >= T_CURSIVE && t <= T_ISOLATED; }
static bool is_resource_type(int t) { return is_alphabet_type(t) || is_vocab_type(t) || t == T_SUBSET || t == T_ARCHIVE; }
bool hwr_is_vocab(vo_obj *o) { return is_vocab_type(o->type); }
Vocab *hwr_vocab(vo_obj *o) { return PL(o, Vocab); }

static bool out_text(void *engine, void *charset, vo_string *s, const int *cps, int n)
{
    size_t len;
    unsigned char *b = vo_encode(engine, charset, (const uint32_t *)cps, n, &len);
    bool ok = b && vo_out_string(engine, s, b, len);
    free(b);
    return ok;
}

bool hwr_out_utf8(void *engine, void *charset, vo_string *s, const char *text)
{
    int *cps = malloc((strlen(text) + 1) * sizeof(int));
    bool ok = out_text(engine, charset, s, cps, utf8_decode((const unsigned char *)text, (int)strlen(text), cps));
    free(cps);
    return ok;
}

static int *in_text(void *engine, void *charset, const vo_string *s, int *n)
{
    size_t count;
    uint32_t *cps = vo_decode(engine, charset, s->bytes, s->byteCount, &count);
    *n = (int)count;
    return (int *)cps;
}

static char *in_utf8(void *engine, void *charset, const vo_string *s, int *len)
{
    int n, *cps = in_text(engine, charset, s, &n);
    if (!cps) return NULL;
    char *r = malloc(n * 4 + 1);
    *len = utf8_encode(cps, n, r); r[*len] = 0;
    free(cps);
    return r;
}

bool hwr_range_out(void *engine, RangeOut *out, const RangeEl *r, int n)
{
    if (!out) return vo_error(engine, VO_INVALID_ARGUMENT);
    if (out->elements) {
        if (out->count < (uint32_t)n) return vo_error(engine, VO_INVALID_USER_BUFFER);
        memcpy(out->elements, r, n * sizeof *r);
    }
    out->count = n;
    return true;
}

static vo_obj *new_child(void *engine, int type, vo_obj *owner)   /* an iterator keeping its owner alive */
{
    vo_obj *o = vo_new(engine, type);
    if (o && owner) { vo_keep(owner); *(vo_obj **)o->data = owner; }
    return o;
}

static void set_result(vo_obj **slot, vo_obj *r)
{
    if (*slot) vo_drop(*slot);
    vo_keep(r); vo_release(r);
    *slot = r;
}

/* alphabet knowledge: u32 count, then per symbol its text and u32 point count + f32 x,y pairs
   (0 points: a symbol without prototype) */
static bool alphabet_load(vo_obj *o, vo_rbuf *r)
{
    Alphabet *a = PL(o, Alphabet);
    uint32_t n, np;
    if (!vo_get_u32(r, &n)) return false;
    for (uint32_t i = 0; i < n; i++) {
        int len; char *text = get_str(r, &len);
        if (!text || !vo_get_u32(r, &np)) { free(text); return false; }
        a->sym = realloc(a->sym, (a->n + 1) * sizeof(Sym));
        Sym *s = &a->sym[a->n++];
        int cps[2];
        s->text = text; s->cp = utf8_decode((unsigned char *)text, len, NULL) == 1 ? (utf8_decode((unsigned char *)text, len, cps), cps[0]) : -1;
        s->has_shape = np > 0;
        if (np > (size_t)(r->end - r->p) / 8) return vo_error(r->engine, VO_PREMATURE_END_OF_DATA);
        float *x = malloc((np + 1) * sizeof(float)), *y = malloc((np + 1) * sizeof(float));
        bool ok = true;
        for (uint32_t k = 0; k < np && ok; k++) ok = vo_get_f32(r, &x[k]) && vo_get_f32(r, &y[k]);
        if (ok && np) shape_make(x, y, (int)np, &s->shape);
        free(x); free(y);
        if (!ok) return false;
    }
    return true;
}

static bool alphabet_store(vo_obj *o, vo_wbuf *w)
{
    Alphabet *a = PL(o, Alphabet);
    vo_put_u32(w, a->n);
    for (int i = 0; i < a->n; i++) {
        put_str(w, a->sym[i].text, -1);
        vo_put_u32(w, a->sym[i].has_shape ? NP : 0);
        for (int k = 0; a->sym[i].has_shape && k < NP; k++) { vo_put_f32(w, a->sym[i].shape.x[k]); vo_put_f32(w, a->sym[i].shape.y[k]); }
    }
    return true;
}

static void alphabet_destroy(vo_obj *o)
{
    Alphabet *a = PL(o, Alphabet);
    for (int i = 0; i < a->n; i++) free(a->sym[i].text);
    free(a->sym);
}

static bool fn_symbol_count(vo_call *c) { c->ret.i = PL(c->target, Alphabet)->n; return true; }

static bool fn_symbol_at(vo_call *c)
{
    PSymbolAt *p = c->params; Alphabet *a = PL(c->target, Alphabet);
    if (p->index >= (uint32_t)a->n) return vo_error(c->engine, VO_INDEX_OUT_OF_BOUNDS);
    return (c->ret.i = hwr_out_utf8(c->engine, p->charset, p->str, a->sym[p->index].text));
}

/* subset knowledge: u32 all, u32 count, u32 code points */
static bool subset_create(vo_obj *o) { PL(o, Subset)->all = true; return true; }
static bool subset_enabled(const Subset *s, int cp)
{
    bool listed = false;
    for (int i = 0; i < s->n; i++) listed |= s->cps[i] == cp;
    return s->all != listed;
}
static bool fn_subset_all(vo_call *c)
{
    Subset *s = PL(c->target, Subset);
    s->all = c->index == 1; s->n = 0;
    return (c->ret.i = true);
}
static bool fn_subset_chars(vo_call *c)
{
    PText *p = c->params; Subset *s = PL(c->target, Subset);
    int n, *cps = in_text(c->engine, p->charset, p->str, &n);
    if (!cps) return false;
    bool enable = c->index == 3;
    for (int i = 0; i < n; i++) {
        if (subset_enabled(s, cps[i]) == enable) continue;
        int j;
        for (j = 0; j < s->n && s->cps[j] != cps[i]; j++) ;
        if (j < s->n) s->cps[j] = s->cps[--s->n];
        else { s->cps = realloc(s->cps, (s->n + 1) * sizeof(int)); s->cps[s->n++] = cps[i]; }
    }
    free(cps);
    return (c->ret.i = true);
}
static bool subset_store(vo_obj *o, vo_wbuf *w)
{
    Subset *s = PL(o, Subset);
    vo_put_u32(w, s->all); vo_put_u32(w, s->n);
    for (int i = 0; i < s->n; i++) vo_put_u32(w, s->cps[i]);
    return true;
}
static bool subset_load(vo_obj *o, vo_rbuf *r)
{
    Subset *s = PL(o, Subset);
    uint32_t all, n, v;
    if (!vo_get_u32(r, &all) || !vo_get_u32(r, &n)) return false;
    s->all = all;
    for (uint32_t i = 0; i < n; i++) {
        if (!vo_get_u32(r, &v)) return false;
        s->cps = realloc(s->cps, (s->n + 1) * sizeof(int)); s->cps[s->n++] = (int)v;
    }
    return true;
}
static void subset_destroy(vo_obj *o) { free(PL(o, Subset)->cps); }

/* vocabularies */
static bool lexunit_create(vo_obj *o) { PL(o, Vocab)->lexical = 1; return true; }
static bool lexicon_create_ex(vo_obj *o, const void *init, unsigned size)
{
    if (size < 1) return vo_error(o->engine, VO_INVALID_SIZE);
    PL(o, Vocab)->retrieval = *(const unsigned char *)init != 0;
    return true;
}
static bool vocab_store_hook(vo_obj *o, vo_wbuf *w) { vocab_store(w, PL(o, Vocab)); return true; }
static bool vocab_load_hook(vo_obj *o, vo_rbuf *r)
{
    Vocab *v = PL(o, Vocab);
    if (!vocab_load(r, v)) return false;
    if (v->lexical != (o->type == T_LEXUNIT)) return vo_error(r->engine, VO_INVALID_OBJECT);
    return true;
}
static void vocab_destroy(vo_obj *o) { vocab_clear(PL(o, Vocab)); }

static bool fn_is_compiled(vo_call *c) { c->ret.i = PL(c->target, Vocab)->compiled; return true; }
static bool fn_compile(vo_call *c)
{
    PRun *p = c->params; Vocab *v = PL(c->target, Vocab);
    if (v->lexical && !v->main) return vo_error(c->engine, VO_INVALID_STATE);
    if (!vo_progress(c->engine, p->progress, p->param, 1, 1)) return false;
    v->compiled = c->index == 1;
    return (c->ret.i = true);
}

static bool fn_add_word(vo_call *c)
{
    PText *p = c->params; Vocab *v = PL(c->target, Vocab);
    if (v->compiled) return vo_error(c->engine, VO_MODIFICATION_ACCESS_DENIED);
    int n, *cps = in_text(c->engine, p->charset, p->str, &n);
    if (!cps) return false;
    if (n == 0) { free(cps); return vo_error(c->engine, VO_INVALID_ARGUMENT); }
    vocab_add_word(v, cps, n);
    free(cps);
    return (c->ret.i = true);
}

static bool fn_get_words(vo_call *c)
{
    Vocab *v = PL(c->target, Vocab);
    if (v->compiled && !v->retrieval) return vo_error(c->engine, VO_INVALID_STATE);
    vo_obj *it = new_child(c->engine, T_WORDIT, c->target);
    if (!it) return false;
    c->ret.p = it->handle;
    return true;
}

static bool fn_define(vo_call *c)
{
    Vocab *v = PL(c->target, Vocab);
    if (v->compiled) return vo_error(c->engine, VO_MODIFICATION_ACCESS_DENIED);
    int nlen, slen, err;
    char *name = NULL, *src;
    if (c->index == 0) {
        PRegex *p = c->params;
        if (!(name = in_utf8(c->engine, p->symCharset, p->name, &nlen))) return false;
        if (!(src = in_utf8(c->engine, p->symCharset, p->regex, &slen))) { free(name); return false; }
        err = vocab_define(v, name, nlen, src, slen, NULL, NULL, p->freq);
    } else {
        PMainRegex *p = c->params;
        RxNode *rx = NULL;
        if (!(src = in_utf8(c->engine, p->symCharset, p->regex, &slen))) return false;
        if (!(err = vocab_parse(v, src, slen, &rx))) {
            rx_free(v->main); free(v->main_src);
            v->main = rx; v->main_src = hwr_strdup(src); v->main_freq = p->freq;
        }
    }
    free(name); free(src);
    return err ? vo_error(c->engine, err) : (c->ret.i = true);
}

static bool fn_import(vo_call *c)
{
    PImport *p = c->params; Vocab *v = PL(c->target, Vocab);
    vo_obj *voc = vo_arg(c->engine, p->vocabulary, VO_ANY_TYPE);
    if (!voc) return false;
    if (!is_vocab_type(voc->type) || voc == c->target) return vo_error(c->engine, VO_INVALID_OBJECT);
    if (v->compiled) return vo_error(c->engine, VO_MODIFICATION_ACCESS_DENIED);
    int nlen; char *name = in_utf8(c->engine, p->charset, p->name, &nlen);
    if (!name) return false;
    int err = vocab_define(v, name, nlen, NULL, 0, PL(voc, Vocab), voc, p->freq);
    free(name);
    if (err) return vo_error(c->engine, err);
    vo_keep(voc);
    return (c->ret.i = true);
}

/* iterators: words of a lexicon, candidates, segments */
static void child_destroy(vo_obj *o) { vo_obj *owner = *(vo_obj **)o->data; if (owner) vo_drop(owner); }
static int iter_len(vo_obj *o, int **pos)
{
    switch (o->type) {
    case T_WORDIT: *pos = &PL(o, WordIt)->pos; return PL(PL(o, WordIt)->lex, Vocab)->nwords;
    case T_CANDIT: *pos = &PL(o, CandIt)->pos; return PL(o, CandIt)->n;
    default: *pos = &PL(o, SegIt)->pos; return PL(o, SegIt)->n;
    }
}
static bool fn_at_end(vo_call *c) { int *pos, n = iter_len(c->target, &pos); c->ret.i = *pos >= n; return true; }
static bool fn_next(vo_call *c)
{
    int *pos, n = iter_len(c->target, &pos);
    if (*pos >= n) return vo_error(c->engine, VO_NO_SUCH_ELEMENT);
    ++*pos;
    return (c->ret.i = true);
}
#define AT_END_CHECK(o) do { int *pos_, n_ = iter_len(o, &pos_); if (*pos_ >= n_) return vo_error(c->engine, VO_NO_SUCH_ELEMENT); } while (0)

static bool fn_word_get(vo_call *c)
{
    PText *p = c->params; WordIt *it = PL(c->target, WordIt); Vocab *v = PL(it->lex, Vocab);
    AT_END_CHECK(c->target);
    return (c->ret.i = out_text(c->engine, p->charset, p->str, v->words[it->pos], v->wlen[it->pos]));
}

static bool cand_iter(vo_call *c, vo_obj *owner, HCand *cands, int n)
{
    vo_obj *it = new_child(c->engine, T_CANDIT, owner);
    if (!it) return false;
    PL(it, CandIt)->c = cands; PL(it, CandIt)->n = n;
    c->ret.p = it->handle;
    return true;
}

static bool fn_result_score(vo_call *c) { Result *r = PL(c->target, Result); c->ret.d = r->ntext ? r->texts[0].score : 0; return true; }
static bool fn_result_cands(vo_call *c) { Result *r = PL(c->target, Result); return cand_iter(c, c->target, r->texts, r->ntext); }

static bool fn_cand_label(vo_call *c)
{
    PText *p = c->params; CandIt *it = PL(c->target, CandIt);
    AT_END_CHECK(c->target);
    return (c->ret.i = hwr_out_utf8(c->engine, p->charset, p->str, it->c[it->pos].label));
}
static bool fn_cand_score(vo_call *c) { CandIt *it = PL(c->target, CandIt); AT_END_CHECK(c->target); c->ret.d = it->c[it->pos].score; return true; }
static bool fn_cand_segments(vo_call *c)
{
    CandIt *it = PL(c->target, CandIt);
    AT_END_CHECK(c->target);
    vo_obj *s = new_child(c->engine, T_SEGIT, it->owner);
    if (!s) return false;
    PL(s, SegIt)->s = it->c[it->pos].segs; PL(s, SegIt)->n = it->c[it->pos].nseg;
    c->ret.p = s->handle;
    return true;
}

static bool fn_seg_range(vo_call *c)
{
    PRange *p = c->params; SegIt *it = PL(c->target, SegIt);
    AT_END_CHECK(c->target);
    return (c->ret.i = hwr_range_out(c->engine, p->range, &it->s[it->pos].range, 1));
}
static bool fn_seg_selected(vo_call *c) { SegIt *it = PL(c->target, SegIt); AT_END_CHECK(c->target); c->ret.i = it->s[it->pos].selected; return true; }
static bool fn_seg_score(vo_call *c) { SegIt *it = PL(c->target, SegIt); AT_END_CHECK(c->target); c->ret.d = it->s[it->pos].score; return true; }
static bool fn_seg_cands(vo_call *c)
{
    SegIt *it = PL(c->target, SegIt);
    AT_END_CHECK(c->target);
    return cand_iter(c, it->owner, it->s[it->pos].cands, it->s[it->pos].ncand);
}
static void result_destroy(vo_obj *o) { ar_free(PL(o, Result)->ar); }

/* ---- sources and resources ---- */
Glyph *hwr_glyphs(void *engine, vo_obj *src, int *n)
{
    if (!src || !VO_IS_INPUT(src->type)) { vo_error(engine, VO_MISSING_SOURCE); return NULL; }
    vo_input *in = src->data;
    Glyph *g = calloc(1, sizeof(Glyph));
    int ng = 0, unit = 0, comp = 0, depth = 0; bool brk = true;
    for (uint32_t i = 0; i < in->nitems; i++) {
        vo_item *it = &in->items[i];
        if (it->kind == VO_ITEM_START) { if (depth++ == 0) comp = 0; brk = true; continue; }
        if (it->kind == VO_ITEM_END) { if (depth > 0 && --depth == 0) { unit++; comp = 0; } brk = true; continue; }
        uint32_t count = it->kind == VO_ITEM_STROKE ? (it->n ? 1 : 0) : it->n;
        for (uint32_t k = 0; k < count; k++) {
            if (it->kind == VO_ITEM_STRING && it->text[k] == ' ') { brk = true; continue; }
            g = realloc(g, (ng + 1) * sizeof(Glyph));
            Glyph *gl = &g[ng++];
            memset(gl, 0, sizeof *gl);
            gl->unit = unit; gl->comp = comp; gl->brk = brk; brk = false;
            if (it->kind == VO_ITEM_STRING) { gl->text = (int)it->text[k]; gl->item = k; gl->npts = 1; continue; }
            float *x = malloc(it->n * sizeof(float)), *y = malloc(it->n * sizeof(float));
            float minx = it->x[0], maxx = minx, miny = it->y[0], maxy = miny;
            for (uint32_t j = 0; j < it->n; j++) {
                x[j] = (float)it->x[j]; y[j] = (float)it->y[j];
                minx = fminf(minx, x[j]); maxx = fmaxf(maxx, x[j]); miny = fminf(miny, y[j]); maxy = fmaxf(maxy, y[j]);
            }
            shape_make(x, y, (int)it->n, &gl->shape);
            gl->text = -1; gl->npts = (int)it->n; gl->cx = (minx + maxx) / 2; gl->size = fmaxf(maxx - minx, maxy - miny);
            free(x); free(y);
        }
        if (it->kind == VO_ITEM_STROKE || it->kind == VO_ITEM_STRING) comp++;
    }
    *n = ng;
    return g;
}

typedef struct { Sym *sym; int nsym; Vocab **voc; int nvoc; Subset **sub; int nsub; } Res;
static bool collect(void *engine, vo_obj *t, Res *r)
{
    for (int i = 0; i < t->nlinks; i++) {
        vo_obj *o = t->links[i];
        if (o->type == T_ARCHIVE && !collect(engine, o, r)) return false;
        if (is_alphabet_type(o->type)) {
            Alphabet *a = PL(o, Alphabet);
            r->sym = realloc(r->sym, (r->nsym + a->n + 1) * sizeof(Sym));
            memcpy(r->sym + r->nsym, a->sym, a->n * sizeof(Sym));
            r->nsym += a->n;
        }
        if (is_vocab_type(o->type)) {
            if (!PL(o, Vocab)->compiled) return vo_error(engine, VO_NOT_COMPILED);
            r->voc = realloc(r->voc, (r->nvoc + 1) * sizeof(Vocab *)); r->voc[r->nvoc++] = PL(o, Vocab);
        }
        if (o->type == T_SUBSET) { r->sub = realloc(r->sub, (r->nsub + 1) * sizeof(Subset *)); r->sub[r->nsub++] = PL(o, Subset); }
    }
    return true;
}

bool hwr_resources(void *engine, vo_obj *t, bool need_alphabet, Sym **sym, int *nsym, Vocab ***voc, int *nvoc)
{
    Res r = { 0 };
    bool ok = collect(engine, t, &r);
    int n = 0;
    for (int i = 0; i < r.nsym; i++) {               /* keep the symbols every subset enables */
        int cp = r.sym[i].cp, keep = 1, first[64], len = (int)strlen(r.sym[i].text);
        if (cp < 0 && len > 0 && len < 64) { utf8_decode((const unsigned char *)r.sym[i].text, len, first); cp = first[0]; }
        for (int s = 0; s < r.nsub; s++) keep &= cp < 0 || subset_enabled(r.sub[s], cp);
        if (keep) r.sym[n++] = r.sym[i];
    }
    free(r.sub);
    if (ok && need_alphabet && r.nsym == 0) ok = vo_error(engine, VO_MISSING_ALPHABET_KNOWLEDGE);
    if (!ok) { free(r.sym); free(r.voc); return false; }
    *sym = r.sym; *nsym = n; *voc = r.voc; *nvoc = r.nvoc;
    return true;
}

static bool resource_ok(vo_obj *t, vo_obj *o)
{
    return (is_resource_type(o->type) && o != t) || vo_error(t->engine, VO_INVALID_OBJECT);
}
static bool matcher_attach_ok(vo_obj *t, vo_obj *o)
{
    return is_vocab_type(o->type) || o->type == T_ARCHIVE || vo_error(t->engine, VO_INVALID_OBJECT);
}
static bool trainer_attach_ok(vo_obj *t, vo_obj *o) { return is_alphabet_type(o->type) || vo_error(t->engine, VO_INVALID_OBJECT); }
static bool source_ok(vo_obj *t, vo_obj *src)
{
    bool structured = src->type >= 108 && src->type <= 110;
    bool ok = VO_IS_INPUT(src->type) && (t->type == T_WAT || structured == (t->type == T_SREC));
    return ok || vo_error(t->engine, VO_INVALID_OBJECT);
}

/* ---- recognizers ---- */
static bool fn_recognize(vo_call *c)
{
    PRun *p = c->params; vo_obj *o = c->target;
    Sym *sym; Vocab **voc; int nsym, nvoc, ng;
    Glyph *g = hwr_glyphs(c->engine, o->source, &ng);
    if (!g) return false;
    if (!hwr_resources(c->engine, o, true, &sym, &nsym, &voc, &nvoc)) { free(g); return false; }
    bool ok = vo_progress(c->engine, p->progress, p->param, 0, 1);
    vo_obj *r = ok ? vo_new(c->engine, T_RESULT) : NULL;
    if (r) {
        Result *res = PL(r, Result);
        res->texts = recognize(&res->ar, g, ng, sym, nsym, voc, nvoc, (int)vo_prop(o, P_CHAR_LIST),
                               (int)vo_prop(o, P_WORD_LIST), (int)vo_prop(o, P_TEXT_LIST), &res->ntext);
        set_result(&PL(o, Recognizer)->result, r);
        ok = vo_progress(c->engine, p->progress, p->param, 1, 1);
    }
    free(g); free(sym); free(voc);
    return ok && r && (c->ret.i = true);
}

static bool fn_get_result(vo_call *c)
{
    vo_obj *r = c->target->type == T_WAT ? PL(c->target, Trainer)->result : PL(c->target, Recognizer)->result;
    if (!r) return vo_error(c->engine, VO_INVALID_STATE);
    c->ret.p = vo_ref(r);
    return true;
}
static void recognizer_destroy(vo_obj *o) { if (PL(o, Recognizer)->result) vo_drop(PL(o, Recognizer)->result); }

/* ---- writer adaptation: strokes added since the last sample, one per label character ---- */
static bool fn_record_sample(vo_call *c)
{
    PText *p = c->params; Trainer *t = PL(c->target, Trainer);
    int ng, n;
    Glyph *g = hwr_glyphs(c->engine, c->target->source, &ng);
    if (!g) return false;
    if (ng < t->used) t->used = 0;
    int *cps = in_text(c->engine, p->charset, p->str, &n);
    bool ok = cps && (n == ng - t->used && n > 0 ? true : vo_error(c->engine, VO_INVALID_ARGUMENT));
    for (int i = 0; ok && i < n; i++) {
        if (g[t->used + i].text >= 0) continue;
        char buf[8]; buf[utf8_encode(&cps[i], 1, buf)] = 0;
        t->labels = realloc(t->labels, (t->n + 1) * sizeof(char *)); t->shapes = realloc(t->shapes, (t->n + 1) * sizeof(Shape));
        t->labels[t->n] = hwr_strdup(buf); t->shapes[t->n++] = g[t->used + i].shape;
    }
    if (ok) t->used = ng;
    free(cps); free(g);
    return ok && (c->ret.i = true);
}

static void trainer_clear(Trainer *t)
{
    for (int i = 0; i < t->n; i++) free(t->labels[i]);
    free(t->labels); free(t->shapes);
    t->labels = NULL; t->shapes = NULL; t->n = 0;
}

/* the result: the attached alphabets' symbols, each trained one with the mean of its samples */
static bool fn_train(vo_call *c)
{
    PRun *p = c->params; Trainer *t = PL(c->target, Trainer);
    if (t->n == 0) return vo_error(c->engine, VO_INCOMPLETE_TRAINING_SET);
    if (!vo_progress(c->engine, p->progress, p->param, 0, 1)) return false;
    vo_obj *r = vo_new(c->engine, T_HANDPRINTED);
    if (!r) return false;
    Alphabet *a = PL(r, Alphabet);
    for (int i = 0; i < c->target->nlinks; i++) {
        Alphabet *src = PL(c->target->links[i], Alphabet);
        a->sym = realloc(a->sym, (a->n + src->n + 1) * sizeof(Sym));
        for (int k = 0; k < src->n; k++) { a->sym[a->n] = src->sym[k]; a->sym[a->n++].text = hwr_strdup(src->sym[k].text); }
    }
    for (int i = 0; i < t->n; i++) {
        int j, cnt = 0;
        for (j = 0; j < a->n && strcmp(a->sym[j].text, t->labels[i]); j++) ;
        if (j == a->n) {
            a->sym = realloc(a->sym, (a->n + 1) * sizeof(Sym));
            int cp; utf8_decode((unsigned char *)t->labels[i], (int)strlen(t->labels[i]), &cp);
            a->sym[a->n].text = hwr_strdup(t->labels[i]); a->sym[a->n++].cp = cp;
        }
        Shape *s = &a->sym[j].shape;
        memset(s, 0, sizeof *s);
        for (int k = 0; k < t->n; k++) if (!strcmp(t->labels[k], t->labels[i])) cnt++;
        for (int k = 0; k < t->n; k++)
            if (!strcmp(t->labels[k], t->labels[i]))
                for (int q = 0; q < NP; q++) { s->x[q] += t->shapes[k].x[q] / cnt; s->y[q] += t->shapes[k].y[q] / cnt; }
        a->sym[j].has_shape = true;
    }
    trainer_clear(t);
    set_result(&t->result, r);
    return vo_progress(c->engine, p->progress, p->param, 1, 1) && (c->ret.i = true);
}
static void trainer_destroy(vo_obj *o) { trainer_clear(PL(o, Trainer)); if (PL(o, Trainer)->result) vo_drop(PL(o, Trainer)->result); }

/* ---- digital text matcher: every word of the text in one of the attached vocabularies ---- */
static bool fn_matches(vo_call *c)
{
    PText *p = c->params;
    Sym *sym; Vocab **voc; int nsym, nvoc, n;
    if (!hwr_resources(c->engine, c->target, false, &sym, &nsym, &voc, &nvoc)) return false;
    int *cps = in_text(c->engine, p->charset, p->str, &n);
    bool ok = cps != NULL, match = nvoc > 0 && n > 0;
    for (int i = 0, j; ok && match && i < n; i = j + 1) {
        for (j = i; j < n && cps[j] != ' '; j++) ;
        bool any = false;
        for (int v = 0; v < nvoc && !any; v++) any = hwr_accepts(voc[v], cps + i, j - i);
        match = any;
    }
    free(cps); free(sym); free(voc);
    c->ret.i = match;
    return ok;
}

/* archive: u32 count, then the attached resources as nested objects */
static bool archive_store(vo_obj *o, vo_wbuf *w)
{
    vo_put_u32(w, o->nlinks);
    for (int i = 0; i < o->nlinks; i++) if (!vo_put_obj(w, o->links[i])) return false;
    return true;
}
static bool archive_load(vo_obj *o, vo_rbuf *r)
{
    uint32_t n;
    if (!vo_get_u32(r, &n)) return false;
    for (uint32_t i = 0; i < n; i++) {
        vo_obj *child = vo_get_obj(r);
        if (!child) return false;
        if (!resource_ok(o, child)) { vo_release(child); return false; }
        o->links = realloc(o->links, (o->nlinks + 1) * sizeof(vo_obj *));
        o->links[o->nlinks++] = child;
        vo_keep(child); vo_release(child);
    }
    return true;
}

__attribute__((constructor)) static void hwr_init(void)
{
    static const vo_type types[] = {
        { T_HWCTX, "hwr" }, { T_RECOGNIZER, "hwr" }, { T_TRAINER, "hwr" }, { T_RESOURCE, "hwr" }, { T_ALPHABET, "hwr" },
        { T_LINGUISTIC, "hwr" }, { T_VOCABULARY, "hwr" }, { T_OOL, "hwr" }, { T_GRAMMAR, "hwr" },
        { T_UREC, "hwr", sizeof(Recognizer), true, NULL, NULL, recognizer_destroy, NULL, NULL, resource_ok, source_ok },
        { T_SREC, "hwr", sizeof(Recognizer), true, NULL, NULL, recognizer_destroy, NULL, NULL, resource_ok, source_ok },
        { T_WAT, "hwr", sizeof(Trainer), true, NULL, NULL, trainer_destroy, NULL, NULL, trainer_attach_ok, source_ok },
        { T_MATCHER, "hwr", 0, true, NULL, NULL, NULL, NULL, NULL, matcher_attach_ok },
        { T_CURSIVE, "hwr", sizeof(Alphabet), true, NULL, NULL, alphabet_destroy, alphabet_store, alphabet_load },
        { T_HANDPRINTED, "hwr", sizeof(Alphabet), true, NULL, NULL, alphabet_destroy, alphabet_store, alphabet_load },
        { T_ISOLATED, "hwr", sizeof(Alphabet), true, NULL, NULL, alphabet_destroy, alphabet_store, alphabet_load },
        { T_LEXUNIT, "hwr", sizeof(Vocab), true, lexunit_create, NULL, vocab_destroy, vocab_store_hook, vocab_load_hook },
        { T_LEXICON, "hwr", sizeof(Vocab), true, NULL, lexicon_create_ex, vocab_destroy, vocab_store_hook, vocab_load_hook },
        { T_SUBSET, "hwr", sizeof(Subset), true, subset_create, NULL, subset_destroy, subset_store, subset_load },
        { T_ARCHIVE, "hwr", 0, true, NULL, NULL, NULL, archive_store, archive_load, resource_ok },
        { T_WORDIT, "hwr", sizeof(WordIt), false, NULL, NULL, child_destroy },
        { T_RESULT, "hwr", sizeof(Result), false, NULL, NULL, result_destroy },
        { T_CANDIT, "hwr", sizeof(CandIt), false, NULL, NULL, child_destroy },
        { T_SEGIT, "hwr", sizeof(SegIt), false, NULL, NULL, child_destroy },
    };
    for (size_t i = 0; i < sizeof types / sizeof *types; i++) vo_def_type(&types[i]);
    for (int t = T_CURSIVE; t <= T_ISOLATED; t++) {
        vo_def_fn(I_ALPHABET, 0, t, sizeof(PTarget), fn_symbol_count);
        vo_def_fn(I_ALPHABET, 1, t, sizeof(PSymbolAt), fn_symbol_at);
    }
    for (int i = 0; i < 4; i++) vo_def_fn(I_SUBSET, i, T_SUBSET, i < 2 ? sizeof(PTarget) : sizeof(PText), i < 2 ? fn_subset_all : fn_subset_chars);
    vo_def_fn(I_LEXICON, 0, T_LEXICON, sizeof(PText), fn_add_word);
    vo_def_fn(I_LEXICON, 1, T_LEXICON, sizeof(PTarget), fn_get_words);
    vo_def_fn(I_LEXUNIT, 0, T_LEXUNIT, sizeof(PRegex), fn_define);
    vo_def_fn(I_LEXUNIT, 1, T_LEXUNIT, sizeof(PMainRegex), fn_define);
    vo_def_fn(I_LEXUNIT, 2, T_LEXUNIT, sizeof(PImport), fn_import);
    for (int t = T_LEXUNIT; t <= T_LEXICON; t++) {
        vo_def_fn(I_COMPILABLE, 0, t, sizeof(PTarget), fn_is_compiled);
        vo_def_fn(I_COMPILABLE, 1, t, sizeof(PRun), fn_compile);
        vo_def_fn(I_COMPILABLE, 2, t, sizeof(PRun), fn_compile);
        vo_def_prop(t, P_FREQ_SCALE, 4, 0);
        vo_def_prop(t, P_RESERVED_PATHS, 4, 0);
        vo_def_prop(t, P_CASING_RULES, 1, 0);
        vo_def_prop(t, P_PATH_LIMIT, 4, 0);
    }
    for (int t = T_WORDIT; t <= T_SEGIT; t++) {
        if (t == T_RESULT) continue;
        vo_def_fn(I_ITERATOR, 0, t, sizeof(PTarget), fn_at_end);
        vo_def_fn(I_ITERATOR, 1, t, sizeof(PTarget), fn_next);
    }
    vo_def_fn(I_WORDIT, 2, T_WORDIT, sizeof(PText), fn_word_get);
    vo_def_fn(I_RESULT, 0, T_RESULT, sizeof(PTarget), fn_result_score);
    vo_def_fn(I_RESULT, 1, T_RESULT, sizeof(PTarget), fn_result_cands);
    vo_def_fn(I_CANDIT, 2, T_CANDIT, sizeof(PText), fn_cand_label);
    vo_def_fn(I_CANDIT, 3, T_CANDIT, sizeof(PTarget), fn_cand_score);
    vo_def_fn(I_CANDIT, 4, T_CANDIT, sizeof(PTarget), fn_cand_segments);
    vo_def_fn(I_SEGIT, 2, T_SEGIT, sizeof(PRange), fn_seg_range);
    vo_def_fn(I_SEGIT, 3, T_SEGIT, sizeof(PTarget), fn_seg_selected);
    vo_def_fn(I_SEGIT, 4, T_SEGIT, sizeof(PTarget), fn_seg_score);
    vo_def_fn(I_SEGIT, 5, T_SEGIT, sizeof(PTarget), fn_seg_cands);
    vo_def_fn(I_TRAINER, 0, T_WAT, sizeof(PText), fn_record_sample);
    vo_def_fn(I_MATCHER, 0, T_MATCHER, sizeof(PText), fn_matches);
    vo_def_fn(I_RUNNABLE, 0, T_WAT, sizeof(PRun), fn_train);
    vo_def_fn(I_TRAINING_PROVIDER, 0, T_WAT, sizeof(PTarget), fn_get_result);
    vo_def_prop(T_WAT, P_SPEED_QUALITY, 1, 0xFF);
    for (int t = T_UREC; t <= T_SREC; t++) {
        vo_def_fn(I_RUNNABLE, 0, t, sizeof(PRun), fn_recognize);
        vo_def_fn(I_RESULT_PROVIDER, 0, t, sizeof(PTarget), fn_get_result);
        vo_def_prop(t, P_SPEED_QUALITY, 1, 0xFF);
        vo_def_prop(t, P_MODE, 4, 0);
        vo_def_prop(t, P_CHAR_LIST, 4, 2);
        vo_def_prop(t, P_WORD_LIST, 4, 2);
        vo_def_prop(t, P_TEXT_LIST, 4, 2);
        vo_def_prop(t, P_DISCARD_CASE, 1, 0);
    }
    vo_def_prop(T_UREC, P_MULTIPLE_LINES, 1, 0);
    vo_def_tprop(T_HWCTX, 0, 4, 128);
    vo_def_tprop(T_RESOURCE, 0, 4, 128);
}
