/* Stand-in for GardeTixEngine.dll, ink search part (com.prilatro.gardetix.inksearch): a plain
 * replacement so the project's code can run here, behind the same certificate check as engine.c.
 * An indexer's Run reads its source through hwr.c (strokes compared with the attached alphabet's
 * prototypes) and keeps, per word and character, the best labels with their scores and ink
 * ranges (one label when slim, three otherwise); the Index stores and loads. Queries load from this
 * stand-in's format (see query_load); a finder runs its query over its index: a string query reads
 * each indexed word as the query (case, accent and * ? wildcards as asked), a vocabulary query as a
 * word of its vocabulary, And/Or/AndNot/Near combine occurrences by word; occurrences scoring under
 * the finder's threshold are left out. */
#include <ctype.h>
#include <stdlib.h>
#include <string.h>
#include "hwr.h"

enum { T_UII = 801, T_SII, T_USLIM, T_SSLIM, T_INDEX, T_QUERY, T_FINDER = 813, T_FINDRESULT, T_OCCIT, T_OCCCHARIT };
enum { I_INDEXING_PROVIDER = 900, I_FIND_PROVIDER, I_FINDRESULT, I_OCCIT, I_OCCCHARIT, I_ITERATOR = 150, I_RUNNABLE = 164 };
enum { P_SPEED_QUALITY = 0x12C0000, P_MULTIPLE_LINES = 0x12E0000, P_SIZE_ACCURACY = 0x3200000, P_THRESHOLD = 0x32D0000 };
enum { VO_MISSING_INDEX = 0x3030000, VO_MISSING_QUERY };

/* ---- index: words of characters, each with its best labels and its ink range ---- */
typedef struct { char *label; int cp; float score; } ICand;
typedef struct { RangeEl range; int ncand; ICand *cands; } IChar;
typedef struct { int nchar; IChar *chars; } IWord;
typedef struct { int nwords; IWord *words; } IndexData;

/* one occurrence: word index, matched label, score, range, and per character label + range */
typedef struct { int word; char *label; float score; RangeEl range; int nchar; char **clabels; RangeEl *cranges; } Occ;
typedef struct { int n; Occ *occ; float global; } Found;

static const char FOLD[] = "AAAAAAACEEEEIIIIDNOOOOO*OUUUUYTsaaaaaaaceeeeiiiidnooooo/ouuuuyty";
static int fold(int c, int matchCase, int matchAccent)
{
    if (!matchAccent && c >= 0xC0 && c <= 0xFF) c = (unsigned char)FOLD[c - 0xC0];
    if (!matchCase && c < 0x80) c = tolower(c);
    return c;
}

typedef struct { int *q; int n, matchCase, matchAccent, wildcards; } StrQuery;

/* best way to read word w as the whole query: DP over (query, chars) keeping back steps */
static int match_word(const StrQuery *sq, const IWord *w, Occ *o)
{
    int n = sq->n, m = w->nchar, W = m + 1;
    float *best = malloc((n + 1) * W * sizeof(float));
    int *how = malloc((n + 1) * W * sizeof(int));     /* candidate index taken, -1 star-skip, -2 star-eat */
    for (int i = 0; i <= n; i++)
        for (int j = 0; j <= m; j++) {
            float b = -1; int h = 0;
            if (i == 0 && j == 0) b = 0;
            else if (i > 0) {
                int c = sq->q[i - 1];
                if (sq->wildcards && c == '*') {
                    if (best[(i - 1) * W + j] > b) { b = best[(i - 1) * W + j]; h = -1; }
                    if (j > 0 && best[i * W + j - 1] >= 0 && w->chars[j - 1].ncand) {
                        float s = best[i * W + j - 1] + w->chars[j - 1].cands[0].score;
                        if (s > b) { b = s; h = -2; }
                    }
                } else if (j > 0 && best[(i - 1) * W + j - 1] >= 0) {
                    const IChar *ch = &w->chars[j - 1];
                    for (int k = 0; k < ch->ncand; k++)
                        if ((sq->wildcards && c == '?') || fold(ch->cands[k].cp, sq->matchCase, sq->matchAccent) == fold(c, sq->matchCase, sq->matchAccent)) {
                            float s = best[(i - 1) * W + j - 1] + ch->cands[k].score;
                            if (s > b) { b = s; h = k; }
                        }
                }
            }
            best[i * W + j] = b; how[i * W + j] = h;
        }
    int ok = m > 0 && best[n * W + m] >= 0;
    if (ok) {
        o->score = best[n * W + m] / m;
        o->nchar = m;
        o->clabels = calloc(m, sizeof(char *));
        o->cranges = malloc(m * sizeof(RangeEl));
        size_t len = 1;
        for (int i = n, j = m; j > 0;) {               /* walk back to the chosen labels */
            int h = how[i * W + j];
            if (h == -1) { i--; continue; }
            const IChar *ch = &w->chars[j - 1];
            o->clabels[j - 1] = ch->cands[h < 0 ? 0 : h].label;
            o->cranges[j - 1] = ch->range;
            len += strlen(o->clabels[j - 1]);
            if (h >= 0) i--;
            j--;
        }
        o->label = malloc(len); o->label[0] = 0;
        for (int j = 0; j < m; j++) strcat(o->label, o->clabels[j]);
        o->range.first = w->chars[0].range.first; o->range.last = w->chars[m - 1].range.last;
    }
    free(best); free(how);
    return ok;
}

/* best reading of word w that the vocabulary accepts */
static int match_vocab(Vocab *v, const IWord *w, Occ *o)
{
    int m = w->nchar, *ctr = calloc(m + 1, sizeof(int)), *cps = malloc((m + 1) * sizeof(int)), *bestk = NULL;
    float best = -1;
    for (int guard = 0; m > 0 && guard < 4096; guard++) {
        float s = 0; int p;
        for (p = 0; p < m; p++) {
            if (!w->chars[p].ncand) break;
            cps[p] = w->chars[p].cands[ctr[p]].cp; s += w->chars[p].cands[ctr[p]].score;
        }
        if (p == m && s > best && hwr_accepts(v, cps, m)) {
            best = s;
            if (!bestk) bestk = malloc(m * sizeof(int));
            memcpy(bestk, ctr, m * sizeof(int));
        }
        for (p = m - 1; p >= 0 && ++ctr[p] >= w->chars[p].ncand; p--) ctr[p] = 0;
        if (p < 0) break;
    }
    if (bestk) {
        size_t len = 1;
        o->score = best / m; o->nchar = m;
        o->clabels = calloc(m, sizeof(char *)); o->cranges = malloc(m * sizeof(RangeEl));
        for (int p = 0; p < m; p++) { o->clabels[p] = w->chars[p].cands[bestk[p]].label; o->cranges[p] = w->chars[p].range; len += strlen(o->clabels[p]); }
        o->label = malloc(len); o->label[0] = 0;
        for (int p = 0; p < m; p++) strcat(o->label, o->clabels[p]);
        o->range.first = w->chars[0].range.first; o->range.last = w->chars[m - 1].range.last;
    }
    free(ctr); free(cps); free(bestk);
    return bestk != NULL;
}

static void found_add(Found *f, const Occ *o)
{
    for (int i = 0; i < f->n; i++) if (f->occ[i].word == o->word) return;
    f->occ = realloc(f->occ, (f->n + 1) * sizeof(Occ));
    Occ *d = &f->occ[f->n++];
    *d = *o;
    d->label = hwr_strdup(o->label);
    d->clabels = malloc(o->nchar * sizeof(char *)); memcpy(d->clabels, o->clabels, o->nchar * sizeof(char *));
    d->cranges = malloc(o->nchar * sizeof(RangeEl)); memcpy(d->cranges, o->cranges, o->nchar * sizeof(RangeEl));
    if (o->score > f->global) f->global = o->score;
}

static void found_free(Found *f)
{
    for (int i = 0; i < f->n; i++) { free(f->occ[i].label); free(f->occ[i].clabels); free(f->occ[i].cranges); }
    free(f->occ);
    memset(f, 0, sizeof *f);
}

static int cmp_occ(const void *a, const void *b) { return ((const Occ *)a)->word - ((const Occ *)b)->word; }

/* ---- queries ---- */
enum { Q_VOCAB = 807, Q_STRING, Q_OR, Q_AND, Q_ANDNOT, Q_NEAR };
typedef struct { StrQuery s; vo_obj *vocab, *q1, *q2; int distance; } Query;
#define PL(o, T) ((T *)(o)->data)

static void query_run(vo_obj *qo, const IndexData *ix, float threshold, Found *f)
{
    Query *q = PL(qo, Query);
    if (qo->type == Q_STRING || qo->type == Q_VOCAB) {
        for (int w = 0; w < ix->nwords; w++) {
            Occ o; memset(&o, 0, sizeof o); o.word = w;
            int ok = qo->type == Q_STRING ? match_word(&q->s, &ix->words[w], &o) : match_vocab(hwr_vocab(q->vocab), &ix->words[w], &o);
            if (ok && o.score >= threshold) found_add(f, &o);
            free(o.label); free(o.clabels); free(o.cranges);
        }
    } else {
        Found a = { 0 }, b = { 0 };
        query_run(q->q1, ix, threshold, &a);
        query_run(q->q2, ix, threshold, &b);
        int keep = qo->type == Q_OR || (qo->type == Q_AND && a.n && b.n);
        for (int i = 0; i < a.n; i++) {
            int near = 0;
            for (int j = 0; j < b.n; j++) near |= abs(a.occ[i].word - b.occ[j].word) <= q->distance;
            if (keep || (qo->type == Q_ANDNOT && !b.n) || (qo->type == Q_NEAR && near)) found_add(f, &a.occ[i]);
        }
        for (int j = 0; j < b.n; j++) {
            int near = 0;
            for (int i = 0; i < a.n; i++) near |= abs(a.occ[i].word - b.occ[j].word) <= q->distance;
            if (keep || (qo->type == Q_NEAR && near)) found_add(f, &b.occ[j]);
        }
        found_free(&a); found_free(&b);
    }
    qsort(f->occ, f->n, sizeof(Occ), cmp_occ);
}

/* Stored forms (after engine.c's header): string query: u32 matchCase, matchAccent,
 * interpretWildcards, then the text (u32 length + UTF-8); vocabulary query: the vocabulary as a
 * nested object; And/Or/AndNot: two nested queries; Near: u32 distance in words, two queries. */
static bool query_load(vo_obj *o, vo_rbuf *r)
{
    Query *q = PL(o, Query);
    uint32_t v[3], n;
    if (o->type == Q_STRING) {
        if (!vo_get_u32(r, &v[0]) || !vo_get_u32(r, &v[1]) || !vo_get_u32(r, &v[2]) || !vo_get_u32(r, &n)) return false;
        if (n > (size_t)(r->end - r->p)) return vo_error(r->engine, VO_PREMATURE_END_OF_DATA);
        q->s.matchCase = v[0]; q->s.matchAccent = v[1]; q->s.wildcards = v[2];
        unsigned char *b = malloc(n + 1);
        bool ok = vo_get(r, b, n);
        q->s.q = malloc((n + 1) * sizeof(int));
        q->s.n = ok ? utf8_decode(b, (int)n, q->s.q) : 0;
        free(b);
        return ok;
    }
    if (o->type == Q_NEAR && !vo_get_u32(r, (uint32_t *)&q->distance)) return false;
    vo_obj **slot[2] = { o->type == Q_VOCAB ? &q->vocab : &q->q1, &q->q2 };
    for (int i = 0; i < (o->type == Q_VOCAB ? 1 : 2); i++) {
        vo_obj *sub = vo_get_obj(r);
        if (!sub) return false;
        bool ok = o->type == Q_VOCAB ? hwr_is_vocab(sub) : sub->type >= Q_VOCAB && sub->type <= Q_NEAR;
        if (!ok) { vo_release(sub); return vo_error(r->engine, VO_INVALID_OBJECT); }
        vo_keep(sub); vo_release(sub);
        *slot[i] = sub;
    }
    return true;
}

static bool query_store(vo_obj *o, vo_wbuf *w)
{
    Query *q = PL(o, Query);
    if (o->type == Q_STRING) {
        vo_put_u32(w, q->s.matchCase); vo_put_u32(w, q->s.matchAccent); vo_put_u32(w, q->s.wildcards);
        char *b = malloc(q->s.n * 4 + 1); int len = utf8_encode(q->s.q, q->s.n, b);
        vo_put_u32(w, len); vo_put(w, b, len);
        free(b);
        return true;
    }
    if (o->type == Q_NEAR) vo_put_u32(w, q->distance);
    if (o->type == Q_VOCAB) return vo_put_obj(w, q->vocab);
    return vo_put_obj(w, q->q1) && vo_put_obj(w, q->q2);
}

static void query_destroy(vo_obj *o)
{
    Query *q = PL(o, Query);
    free(q->s.q);
    if (q->vocab) vo_drop(q->vocab);
    if (q->q1) vo_drop(q->q1);
    if (q->q2) vo_drop(q->q2);
}

/* ---- indexers and index ---- */
typedef struct { vo_obj *result; } Holder;                 /* indexer, finder: their last result */
typedef struct { vo_obj *owner; int pos; } OccIt;
typedef struct { vo_obj *owner; Occ *occ; int pos; } CharIt;
typedef struct { void *engine, *target; } PTarget;
typedef struct { void *engine, *target, *charset; vo_string *str; } PText;
typedef struct { void *engine, *target; RangeOut *range; } PRange;
typedef struct { void *engine, *target, *progress, *param; } PRun;

static int first_cp(const char *s)
{
    int cps[8], len = (int)strlen(s);
    return len > 0 && len < 8 && utf8_decode((const unsigned char *)s, len, cps) >= 1 ? cps[0] : -1;
}

static void index_clear(IndexData *ix)
{
    for (int w = 0; w < ix->nwords; w++) {
        for (int c = 0; c < ix->words[w].nchar; c++) {
            for (int k = 0; k < ix->words[w].chars[c].ncand; k++) free(ix->words[w].chars[c].cands[k].label);
            free(ix->words[w].chars[c].cands);
        }
        free(ix->words[w].chars);
    }
    free(ix->words);
}
static void index_destroy(vo_obj *o) { index_clear(PL(o, IndexData)); }

static bool fn_index(vo_call *c)
{
    PRun *p = c->params; vo_obj *o = c->target;
    Sym *sym; Vocab **voc; int nsym, nvoc, ng;
    Glyph *g = hwr_glyphs(c->engine, o->source, &ng);
    if (!g) return false;
    if (!hwr_resources(c->engine, o, true, &sym, &nsym, &voc, &nvoc)) { free(g); return false; }
    bool ok = vo_progress(c->engine, p->progress, p->param, 0, 1);
    vo_obj *r = ok ? vo_new(c->engine, T_INDEX) : NULL;
    if (r) {
        IndexData *ix = PL(r, IndexData);
        int K = (o->type == T_USLIM || o->type == T_SSLIM) ? 1 : 3, *start = malloc((ng + 1) * sizeof(int));
        if (K > nsym) K = nsym;
        ix->nwords = hwr_word_starts(g, ng, start);
        ix->words = calloc(ix->nwords + 1, sizeof(IWord));
        float *sc = malloc((nsym + 1) * sizeof(float));
        for (int w = 0; w < ix->nwords; w++) {
            IWord *iw = &ix->words[w];
            iw->nchar = start[w + 1] - start[w];
            iw->chars = calloc(iw->nchar, sizeof(IChar));
            for (int k = 0; k < iw->nchar; k++) {
                const Glyph *gl = &g[start[w] + k];
                IChar *ch = &iw->chars[k];
                ch->range = hwr_range(gl, gl);
                for (int j = 0; j < nsym; j++) sc[j] = gl->text >= 0 ? (sym[j].cp == gl->text) : sym[j].has_shape ? hwr_score(&gl->shape, &sym[j].shape) : 0;
                ch->cands = calloc(K + 1, sizeof(ICand));
                for (; ch->ncand < K; ch->ncand++) {        /* the K best labels, best first */
                    int best = 0;
                    for (int j = 1; j < nsym; j++) if (sc[j] > sc[best]) best = j;
                    ch->cands[ch->ncand].label = hwr_strdup(sym[best].text);
                    ch->cands[ch->ncand].cp = first_cp(sym[best].text);
                    ch->cands[ch->ncand].score = sc[best];
                    sc[best] = -1;
                }
            }
        }
        free(sc); free(start);
        Holder *h = PL(o, Holder);
        if (h->result) vo_drop(h->result);
        vo_keep(r); vo_release(r);
        h->result = r;
        ok = vo_progress(c->engine, p->progress, p->param, 1, 1);
    }
    free(g); free(sym); free(voc);
    return ok && r && (c->ret.i = true);
}

/* index: u32 words; per word u32 characters; per character its range (6 x u32: unit, component,
   item of first and last), u32 labels, each label text + f32 score */
static bool index_store(vo_obj *o, vo_wbuf *w)
{
    IndexData *ix = PL(o, IndexData);
    vo_put_u32(w, ix->nwords);
    for (int i = 0; i < ix->nwords; i++) {
        vo_put_u32(w, ix->words[i].nchar);
        for (int k = 0; k < ix->words[i].nchar; k++) {
            IChar *ch = &ix->words[i].chars[k];
            const int16_t *r = &ch->range.first.unit;
            for (int q = 0; q < 6; q++) vo_put_u32(w, (uint32_t)r[q]);
            vo_put_u32(w, ch->ncand);
            for (int q = 0; q < ch->ncand; q++) {
                vo_put_u32(w, strlen(ch->cands[q].label)); vo_put(w, ch->cands[q].label, strlen(ch->cands[q].label));
                vo_put_f32(w, ch->cands[q].score);
            }
        }
    }
    return true;
}

static bool index_load(vo_obj *o, vo_rbuf *r)
{
    IndexData *ix = PL(o, IndexData);
    uint32_t n, v;
    if (!vo_get_u32(r, &n)) return false;
    if (n > (size_t)(r->end - r->p) / 4) return vo_error(r->engine, VO_PREMATURE_END_OF_DATA);
    ix->words = calloc(n + 1, sizeof(IWord));
    for (; (uint32_t)ix->nwords < n; ix->nwords++) {
        IWord *iw = &ix->words[ix->nwords];
        if (!vo_get_u32(r, &v)) return false;
        if (v > (size_t)(r->end - r->p) / 28) return vo_error(r->engine, VO_PREMATURE_END_OF_DATA);
        iw->chars = calloc(v + 1, sizeof(IChar));
        for (; (uint32_t)iw->nchar < v; iw->nchar++) {
            IChar *ch = &iw->chars[iw->nchar];
            int16_t *rr = &ch->range.first.unit;
            uint32_t nc, len;
            for (int q = 0; q < 6; q++) { if (!vo_get_u32(r, &len)) return false; rr[q] = (int16_t)len; }
            if (!vo_get_u32(r, &nc)) return false;
            if (nc > (size_t)(r->end - r->p) / 8) return vo_error(r->engine, VO_PREMATURE_END_OF_DATA);
            ch->cands = calloc(nc + 1, sizeof(ICand));
            for (; (uint32_t)ch->ncand < nc; ch->ncand++) {
                ICand *ic = &ch->cands[ch->ncand];
                if (!vo_get_u32(r, &len)) return false;
                if (len > (size_t)(r->end - r->p)) return vo_error(r->engine, VO_PREMATURE_END_OF_DATA);
                ic->label = calloc(len + 1, 1);
                if (!vo_get(r, ic->label, len) || !vo_get_f32(r, &ic->score)) return false;
                ic->cp = first_cp(ic->label);
            }
        }
    }
    return true;
}

/* ---- finder and its result ---- */
static bool finder_attach_ok(vo_obj *t, vo_obj *o)
{
    return o->type == T_INDEX || (o->type >= Q_VOCAB && o->type <= Q_NEAR) || vo_error(t->engine, VO_INVALID_OBJECT);
}
static bool indexer_attach_ok(vo_obj *t, vo_obj *o)
{
    return (o->type >= 309 && o->type <= 319 && o->type != 316 && o->type != 317) || vo_error(t->engine, VO_INVALID_OBJECT);
}
static bool indexer_source_ok(vo_obj *t, vo_obj *src)
{
    bool structured = src->type >= 108 && src->type <= 110;
    return (VO_IS_INPUT(src->type) && structured == (t->type == T_SII || t->type == T_SSLIM)) || vo_error(t->engine, VO_INVALID_OBJECT);
}

static bool fn_find(vo_call *c)
{
    PRun *p = c->params; vo_obj *o = c->target, *index = NULL, *query = NULL;
    for (int i = 0; i < o->nlinks; i++) {
        if (o->links[i]->type == T_INDEX) index = o->links[i];
        else query = o->links[i];
    }
    if (!index) return vo_error(c->engine, VO_MISSING_INDEX);
    if (!query) return vo_error(c->engine, VO_MISSING_QUERY);
    if (!vo_progress(c->engine, p->progress, p->param, 0, 1)) return false;
    vo_obj *r = vo_new(c->engine, T_FINDRESULT);
    if (!r) return false;
    int32_t bits = (int32_t)vo_prop(o, P_THRESHOLD); float threshold;
    memcpy(&threshold, &bits, 4);
    query_run(query, PL(index, IndexData), threshold, PL(r, Found));
    Holder *h = PL(o, Holder);
    if (h->result) vo_drop(h->result);
    vo_keep(r); vo_release(r);
    h->result = r;
    return vo_progress(c->engine, p->progress, p->param, 1, 1) && (c->ret.i = true);
}

static bool fn_result(vo_call *c)
{
    vo_obj *r = PL(c->target, Holder)->result;
    if (!r) return vo_error(c->engine, VO_INVALID_STATE);
    c->ret.p = vo_ref(r);
    return true;
}
static void holder_destroy(vo_obj *o) { if (PL(o, Holder)->result) vo_drop(PL(o, Holder)->result); }
static void found_destroy(vo_obj *o) { found_free(PL(o, Found)); }
static void child_destroy(vo_obj *o) { vo_drop(*(vo_obj **)o->data); }

static bool fn_global_score(vo_call *c) { c->ret.d = PL(c->target, Found)->global; return true; }
static bool fn_occurrences(vo_call *c)
{
    vo_obj *it = vo_new(c->engine, T_OCCIT);
    if (!it) return false;
    vo_keep(c->target); PL(it, OccIt)->owner = c->target;
    c->ret.p = it->handle;
    return true;
}

/* the current occurrence / character, NULL after VO_NO_SUCH_ELEMENT at the end */
static Occ *occ_at(vo_call *c)
{
    OccIt *it = PL(c->target, OccIt); Found *f = PL(it->owner, Found);
    if (it->pos >= f->n) { vo_error(c->engine, VO_NO_SUCH_ELEMENT); return NULL; }
    return &f->occ[it->pos];
}
static bool fn_iter_at_end(vo_call *c)
{
    int pos = *(int *)((char *)c->target->data + (c->target->type == T_OCCIT ? offsetof(OccIt, pos) : offsetof(CharIt, pos)));
    int n = c->target->type == T_OCCIT ? PL(PL(c->target, OccIt)->owner, Found)->n : PL(c->target, CharIt)->occ->nchar;
    c->ret.i = pos >= n;
    return true;
}
static bool fn_iter_next(vo_call *c)
{
    if (!fn_iter_at_end(c)) return false;
    if (c->ret.i) return vo_error(c->engine, VO_NO_SUCH_ELEMENT);
    if (c->target->type == T_OCCIT) PL(c->target, OccIt)->pos++; else PL(c->target, CharIt)->pos++;
    return (c->ret.i = true);
}
static bool fn_occ_label(vo_call *c) { PText *p = c->params; Occ *o = occ_at(c); return o && (c->ret.i = hwr_out_utf8(c->engine, p->charset, p->str, o->label)); }
static bool fn_occ_score(vo_call *c) { Occ *o = occ_at(c); if (o) c->ret.d = o->score; return o != NULL; }
static bool fn_occ_range(vo_call *c) { PRange *p = c->params; Occ *o = occ_at(c); return o && (c->ret.i = hwr_range_out(c->engine, p->range, &o->range, 1)); }
static bool fn_occ_unit(vo_call *c) { Occ *o = occ_at(c); if (o) c->ret.i = o->word; return o != NULL; }
static bool fn_occ_chars(vo_call *c)
{
    Occ *o = occ_at(c);
    vo_obj *it = o ? vo_new(c->engine, T_OCCCHARIT) : NULL;
    if (!it) return false;
    vo_obj *owner = PL(c->target, OccIt)->owner;
    vo_keep(owner); PL(it, CharIt)->owner = owner; PL(it, CharIt)->occ = o;
    c->ret.p = it->handle;
    return true;
}
static bool fn_char_label(vo_call *c)
{
    PText *p = c->params; CharIt *it = PL(c->target, CharIt);
    if (it->pos >= it->occ->nchar) return vo_error(c->engine, VO_NO_SUCH_ELEMENT);
    return (c->ret.i = hwr_out_utf8(c->engine, p->charset, p->str, it->occ->clabels[it->pos]));
}
static bool fn_char_range(vo_call *c)
{
    PRange *p = c->params; CharIt *it = PL(c->target, CharIt);
    if (it->pos >= it->occ->nchar) return vo_error(c->engine, VO_NO_SUCH_ELEMENT);
    return (c->ret.i = hwr_range_out(c->engine, p->range, &it->occ->cranges[it->pos], 1));
}

__attribute__((constructor)) static void inksearch_init(void)
{
    static const vo_type types[] = {
        { 800, "inksearch" }, { T_QUERY, "inksearch" },
        { T_UII, "inksearch", sizeof(Holder), true, NULL, NULL, holder_destroy, NULL, NULL, indexer_attach_ok, indexer_source_ok },
        { T_SII, "inksearch", sizeof(Holder), true, NULL, NULL, holder_destroy, NULL, NULL, indexer_attach_ok, indexer_source_ok },
        { T_USLIM, "inksearch", sizeof(Holder), true, NULL, NULL, holder_destroy, NULL, NULL, indexer_attach_ok, indexer_source_ok },
        { T_SSLIM, "inksearch", sizeof(Holder), true, NULL, NULL, holder_destroy, NULL, NULL, indexer_attach_ok, indexer_source_ok },
        { T_INDEX, "inksearch", sizeof(IndexData), true, NULL, NULL, index_destroy, index_store, index_load },
        { Q_VOCAB, "inksearch", sizeof(Query), true, NULL, NULL, query_destroy, query_store, query_load },
        { Q_STRING, "inksearch", sizeof(Query), true, NULL, NULL, query_destroy, query_store, query_load },
        { Q_OR, "inksearch", sizeof(Query), true, NULL, NULL, query_destroy, query_store, query_load },
        { Q_AND, "inksearch", sizeof(Query), true, NULL, NULL, query_destroy, query_store, query_load },
        { Q_ANDNOT, "inksearch", sizeof(Query), true, NULL, NULL, query_destroy, query_store, query_load },
        { Q_NEAR, "inksearch", sizeof(Query), true, NULL, NULL, query_destroy, query_store, query_load },
        { T_FINDER, "inksearch", sizeof(Holder), true, NULL, NULL, holder_destroy, NULL, NULL, finder_attach_ok },
        { T_FINDRESULT, "inksearch", sizeof(Found), false, NULL, NULL, found_destroy },
        { T_OCCIT, "inksearch", sizeof(OccIt), false, NULL, NULL, child_destroy },
        { T_OCCCHARIT, "inksearch", sizeof(CharIt), false, NULL, NULL, child_destroy },
    };
    for (size_t i = 0; i < sizeof types / sizeof *types; i++) vo_def_type(&types[i]);
    for (int t = T_UII; t <= T_SSLIM; t++) {
        vo_def_fn(I_RUNNABLE, 0, t, sizeof(PRun), fn_index);
        vo_def_fn(I_INDEXING_PROVIDER, 0, t, sizeof(PTarget), fn_result);
        vo_def_prop(t, P_SPEED_QUALITY, 1, 0xFF);
        vo_def_prop(t, P_SIZE_ACCURACY, 1, 0xFF);
        if (t == T_UII || t == T_USLIM) vo_def_prop(t, P_MULTIPLE_LINES, 1, 0);
    }
    vo_def_fn(I_RUNNABLE, 0, T_FINDER, sizeof(PRun), fn_find);
    vo_def_fn(I_FIND_PROVIDER, 0, T_FINDER, sizeof(PTarget), fn_result);
    vo_def_prop(T_FINDER, P_THRESHOLD, 4, 0x3F000000);      /* 0.5f */
    vo_def_fn(I_FINDRESULT, 0, T_FINDRESULT, sizeof(PTarget), fn_global_score);
    vo_def_fn(I_FINDRESULT, 1, T_FINDRESULT, sizeof(PTarget), fn_occurrences);
    for (int t = T_OCCIT; t <= T_OCCCHARIT; t++) {
        vo_def_fn(I_ITERATOR, 0, t, sizeof(PTarget), fn_iter_at_end);
        vo_def_fn(I_ITERATOR, 1, t, sizeof(PTarget), fn_iter_next);
    }
    vo_def_fn(I_OCCIT, 2, T_OCCIT, sizeof(PText), fn_occ_label);
    vo_def_fn(I_OCCIT, 3, T_OCCIT, sizeof(PTarget), fn_occ_score);
    vo_def_fn(I_OCCIT, 4, T_OCCIT, sizeof(PRange), fn_occ_range);
    vo_def_fn(I_OCCIT, 5, T_OCCIT, sizeof(PTarget), fn_occ_unit);
    vo_def_fn(I_OCCIT, 6, T_OCCIT, sizeof(PTarget), fn_occ_chars);
    vo_def_fn(I_OCCCHARIT, 2, T_OCCCHARIT, sizeof(PText), fn_char_label);
    vo_def_fn(I_OCCCHARIT, 3, T_OCCCHARIT, sizeof(PRange), fn_char_range);
}
