/* What hwr.c (the stand-in's recognition part) shares with inksearch.c: ink turned into glyphs,
 * the symbols and vocabularies attached to a context, and vocabulary matching. */
#ifndef GTX_HWR_H
#define GTX_HWR_H
#include "engine.h"

enum { /* VO_HWR_ERR */
  VO_MISSING_ALPHABET_KNOWLEDGE = 0x3020000, VO_MISSING_SOURCE, VO_CHAR_STROKE_LIMIT_EXCEEDED, VO_INCOMPLETE_TRAINING_SET,
  VO_REGEX_SUBEXP_IMBALANCE = 0x1050000, VO_REGEX_UNMATCHED_OPEN_SET, VO_REGEX_UNMATCHED_OPEN_REF, VO_REGEX_TRAILING_ESCAPE,
  VO_REGEX_INVALID_CHARACTER, VO_REGEX_INVALID_REFERENCE, VO_REGEX_UNMATCHED_CLOSE_SET, VO_REGEX_UNMATCHED_CLOSE_REF,
  VO_REGEX_UNESCAPED_OPERATOR, VO_INPUT_LIMIT_EXCEEDED
};

typedef struct { int16_t unit, comp, item; } Loc;        /* C# voInputItemLocator */
typedef struct { Loc first, last; } RangeEl;             /* C# voInputRangeElement */
typedef struct { RangeEl *elements; uint32_t count; } RangeOut; /* C# voInputRange */

#define NP 16
typedef struct { float x[NP], y[NP]; } Shape;            /* a stroke resampled, centred and scaled */
typedef struct { Shape shape; float cx, size; int unit, comp, item, npts, text; bool brk; } Glyph; /* ink items unit.comp.item..item+npts-1;
                                              text: a typed character, else -1; brk: starts a word */
typedef struct { char *text; int cp; bool has_shape; Shape shape; } Sym; /* cp: its code point when it is one */
typedef struct Vocab Vocab;

int utf8_decode(const unsigned char *s, int len, int *out);
int utf8_encode(const int *cp, int n, char *out);
char *hwr_strdup(const char *s);
float hwr_score(const Shape *a, const Shape *b);
bool hwr_out_utf8(void *engine, void *charset, vo_string *s, const char *text);
bool hwr_range_out(void *engine, RangeOut *out, const RangeEl *r, int n);
/* glyphs of a source input (NULL after VO_MISSING_SOURCE); *n may be 0 */
Glyph *hwr_glyphs(void *engine, vo_obj *src, int *n);
/* symbols (subset-filtered) and compiled vocabularies attached to t, archives included;
   false after VO_MISSING_ALPHABET_KNOWLEDGE (when need_alphabet) or VO_NOT_COMPILED */
bool hwr_resources(void *engine, vo_obj *t, bool need_alphabet, Sym **sym, int *nsym, Vocab ***voc, int *nvoc);
RangeEl hwr_range(const Glyph *a, const Glyph *b);
int hwr_word_starts(const Glyph *g, int ng, int *start); /* start[0..nw], start[nw] = ng */
bool hwr_is_vocab(vo_obj *o);
Vocab *hwr_vocab(vo_obj *o);
bool hwr_accepts(Vocab *v, const int *cps, int n);
#endif
