/*
 * Stand-in for the native PDF engine igPDF21nu.dll of the PDF component (101_ImageGear), which
 * can't be had. It is a plain engine that lets the component's code run: documents of pages
 * whose content is images, opened from PDF files this engine or others wrote with unfiltered
 * images (pages are counted and their media boxes, images and placements read), made in code,
 * copied between documents, drawn into memory, and saved as minimal valid PDF files; its
 * preflight checks that device colour comes with an output intent. Text elements hold runs of
 * one-byte text in a base font (no embedding, no metrics: a glyph is as wide as the font's widths
 * say, else half an em) and are written as text operators. A system font is the base font of
 * its name; requests to embed or subset a font, or to write its widths or Unicode map, do
 * nothing (there are no font programs). Object-layer names, booleans, integers, arrays and page
 * dictionaries are kept in memory for the code that builds them (the structure tree of a tagged
 * page) but not written; a marked-content container adds its elements in its place. It exports
 * only the functions the component calls on those paths. Font programs, filters other than
 * none, encryption, printing and the other preflight checks are not done here.
 *
 * Built by .ci/run:
 *   gcc -shared -fPIC -O2 -o stubs/PdfNative/libigPDF21nu.so stubs/PdfNative/pdfnative.c
 * Mono maps the DLL name to it (101_ImageGear/ImageGear.Formats.PDF.dll.config).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef intptr_t handle;

/* Fixed-point (16.16) rectangle and matrix, as the component lays them out. */
typedef struct { int32_t left, top, right, bottom; } fixed_rect;
typedef struct { int32_t a, b, c, d, h, v; } fixed_matrix;
typedef struct { int32_t flags, width, height, bpc; int32_t decode[32]; } image_attrs;
typedef struct { intptr_t left, top, right, bottom; } clip_rect;

typedef struct { unsigned char *data; size_t len, cap; int refs; } buffer;

static void buf_add(buffer *b, const void *data, size_t len)
{
    if (b->len + len > b->cap) {
        b->cap = (b->len + len) * 2 + 256;
        b->data = realloc(b->data, b->cap);
    }
    memcpy(b->data + b->len, data, len);
    b->len += len;
}

static void buf_printf(buffer *b, const char *format, ...) __attribute__((format(printf, 2, 3)));
#include <stdarg.h>
static void buf_printf(buffer *b, const char *format, ...)
{
    char text[512];
    va_list args;
    va_start(args, format);
    int n = vsnprintf(text, sizeof text, format, args);
    va_end(args);
    buf_add(b, text, (size_t)n);
}

/* Names (atoms): interned strings, so a name's handle is stable. */
static char **atoms;
static int atom_count;

handle CPDFAtom_FromString(const char *name)
{
    for (int i = 0; i < atom_count; i++)
        if (strcmp(atoms[i], name) == 0)
            return (handle)atoms[i];
    atoms = realloc(atoms, sizeof(char *) * (atom_count + 1));
    atoms[atom_count] = strdup(name);
    return (handle)atoms[atom_count++];
}

int CPDFAtom_GetString(handle atom, char *text, int length)
{
    const char *name = atom ? (const char *)atom : "";
    if (text && length > 0) {
        strncpy(text, name, length - 1);
        text[length - 1] = 0;
    }
    return (int)strlen(name);
}

/* Text strings. */
handle CPDFString_Create(const char *text) { return (handle)strdup(text ? text : ""); }
int CPDFString_GetText(handle s, char *text, int length) { return CPDFAtom_GetString(s, text, length); }
void CPDFString_Delete(handle s) { free((void *)s); }

/* The engine. */
typedef struct { int init_count; } engine;
handle CPDFEngine_Create(uint32_t owner, int list_size) { return (handle)calloc(1, sizeof(engine)); }
void CPDFEngine_AddResourcePath(handle e, int type, const char *path) {}
void CPDFEngine_InitializePDF(intptr_t first, intptr_t second)
{
    /* Called as (enable, engine) by one wrapper and (engine) by the other: the handle is the
       argument that is not a flag. */
    engine *e = (engine *)(first > 1 ? first : second);
    if (e) e->init_count++;
}
void CPDFEngine_TerminatePDF(handle e) { if (e) ((engine *)e)->init_count--; }
handle CPDFEngine_Delete(handle e) { free((void *)e); return 0; }
int CPDFEngine_GetInitCount(handle e) { return e ? ((engine *)e)->init_count : 0; }
void CPDF_Lock(void) {}
void CPDF_Unlock(void) {}
void CPDF_HandleCatch(void) {}
int CPDF_GetLastError(handle obj, char *message, uint32_t length) { if (message && length) message[0] = 0; return 0; }

/* Objects of a document's object layer: integers, fixed numbers, names, dictionaries, arrays, streams. */
enum { T_NULL, T_INTEGER, T_FIXED, T_BOOLEAN, T_NAME, T_STRING, T_DICTIONARY, T_ARRAY, T_STREAM };
typedef struct object {
    int type;
    int value;
    int count;
    handle *keys;
    struct object **items;
    buffer data;
    handle name;
} object;

static object *new_object(int type, int value)
{
    object *o = calloc(1, sizeof(object));
    o->type = type;
    o->value = value;
    return o;
}

static void dict_put(object *dict, handle key, object *value)
{
    for (int i = 0; i < dict->count; i++)
        if (dict->keys[i] == key) { dict->items[i] = value; return; }
    dict->keys = realloc(dict->keys, sizeof(handle) * (dict->count + 1));
    dict->items = realloc(dict->items, sizeof(object *) * (dict->count + 1));
    dict->keys[dict->count] = key;
    dict->items[dict->count++] = value;
}

handle CPDFBasDict_Create(handle doc, int indirect, uint32_t size) { return (handle)new_object(T_DICTIONARY, 0); }
void CPDFBasDict_PutInt(handle dict, handle key, int indirect, int value) { dict_put((object *)dict, key, new_object(T_INTEGER, value)); }
void CPDFBasDict_PutFixed(handle dict, handle key, int indirect, int value) { dict_put((object *)dict, key, new_object(T_FIXED, value)); }
void CPDFBasDict_Put(handle dict, handle key, handle value) { dict_put((object *)dict, key, (object *)value); }
handle CPDFBasDict_Get(handle dict, handle key)
{
    object *d = (object *)dict;
    for (int i = 0; i < d->count; i++)
        if (d->keys[i] == key) return (handle)d->items[i];
    return 0;
}
int CPDFBasDict_Known(handle dict, handle key) { return CPDFBasDict_Get(dict, key) != 0; }
void CPDFBasDict_Remove(handle dict, handle key)
{
    object *d = (object *)dict;
    for (int i = 0; i < d->count; i++)
        if (d->keys[i] == key) {
            memmove(d->keys + i, d->keys + i + 1, sizeof(handle) * (d->count - i - 1));
            memmove(d->items + i, d->items + i + 1, sizeof(object *) * (d->count - i - 1));
            d->count--;
            return;
        }
}
handle CPDFBasArray_Create(handle doc, int indirect, uint32_t size) { return (handle)new_object(T_ARRAY, 0); }
void CPDFBasArray_PutInt(handle array, int index, int indirect, int value)
{
    object *a = (object *)array;
    while (a->count <= index) {
        a->items = realloc(a->items, sizeof(object *) * (a->count + 1));
        a->items[a->count++] = new_object(T_NULL, 0);
    }
    a->items[index] = new_object(T_INTEGER, value);
}
void CPDFBasDict_PutName(handle dict, handle key, int indirect, handle value)
{
    object *name = new_object(T_NAME, 0);
    name->name = value;
    dict_put((object *)dict, key, name);
}
void CPDFBasDict_PutBool(handle dict, handle key, int indirect, int value) { dict_put((object *)dict, key, new_object(T_BOOLEAN, value != 0)); }
void CPDFBasArray_Put(handle array, int index, handle value)
{
    CPDFBasArray_PutInt(array, index, 0, 0);
    ((object *)array)->items[index] = (object *)value;
}
handle CPDFBasArray_Get(handle array, uint32_t index)
{
    object *a = (object *)array;
    return index < (uint32_t)a->count ? (handle)a->items[index] : 0;
}
int CPDFBasArray_GetLength(handle array) { return ((object *)array)->count; }
handle CPDFBasInt_Create(handle doc, int indirect, int value) { return (handle)new_object(T_INTEGER, value); }
int CPDFBasInt_GetValue(handle obj) { return ((object *)obj)->value; }
handle CPDFBasName_GetValue(handle obj) { return ((object *)obj)->name; }
int CPDFBasObj_GetType(handle obj) { return ((object *)obj)->type; }
int CPDFBasStream_GetData(handle stream, unsigned char *data, int length)
{
    object *s = (object *)stream;
    if (data) memcpy(data, s->data.data, (size_t)length < s->data.len ? (size_t)length : s->data.len);
    return (int)s->data.len;
}

/* Data streams handed to the engine, and the buffers it hands back. */
handle CPDFStream_CreateFromBuffer(const unsigned char *data, int length, uint16_t flags)
{
    buffer *b = calloc(1, sizeof(buffer));
    buf_add(b, data, (size_t)length);
    return (handle)b;
}
void CPDFStream_Delete(handle stream)
{
    buffer *b = (buffer *)stream;
    if (b) { free(b->data); free(b); }
}
int CPDFBuffer_GetLength(handle b) { return (int)((buffer *)b)->len; }
void CPDFBuffer_GetData(handle b, unsigned char *data, int length) { memcpy(data, ((buffer *)b)->data, (size_t)length); }
void CPDFBuffer_Release(handle b)
{
    buffer *buf = (buffer *)b;
    if (buf && --buf->refs <= 0) { free(buf->data); free(buf); }
}

/* Colour spaces: device spaces known by their components, indexed ones by base and table. */
typedef struct { int refs; handle name; int comps; int hival; unsigned char *lookup; int lookup_len; handle base_name; } colorspace;

handle CPDEColorSpace_Create(handle name)
{
    colorspace *cs = calloc(1, sizeof(colorspace));
    cs->refs = 1;
    cs->name = name;
    return (handle)cs;
}
handle CPDEColorSpace_CreateIndexed(handle base, int hival, const unsigned char *lookup, int length)
{
    colorspace *cs = calloc(1, sizeof(colorspace));
    cs->refs = 1;
    cs->name = CPDFAtom_FromString("Indexed");
    cs->base_name = base ? ((colorspace *)base)->name : 0;
    cs->comps = 1;
    cs->hival = hival;
    cs->lookup = malloc((size_t)length);
    memcpy(cs->lookup, lookup, (size_t)length);
    cs->lookup_len = length;
    return (handle)cs;
}
handle CPDEColorSpace_GetName(handle cs) { return ((colorspace *)cs)->name; }
handle CPDEColorSpace_GetBaseName(handle cs) { return ((colorspace *)cs)->base_name; }
int CPDEColorSpace_GetNumComps(handle cs) { return ((colorspace *)cs)->comps; }
int CPDEColorSpace_GetCTable(handle cs, unsigned char *table, int length)
{
    colorspace *c = (colorspace *)cs;
    if (table) memcpy(table, c->lookup, (size_t)(length < c->lookup_len ? length : c->lookup_len));
    return c->lookup_len;
}
void CPDEColorSpace_Release(handle cs)
{
    colorspace *c = (colorspace *)cs;
    if (c && --c->refs <= 0) { free(c->lookup); free(c); }
}

/* Filter arrays: the names of the filters an image's data is to be encoded with. */
typedef struct { int count; handle names[8]; } filter_array;
handle CPDEFilterArray_Create(int size) { return (handle)calloc(1, sizeof(filter_array)); }
void CPDEFilterArray_AddSpec(handle filters, handle name, handle decode, handle encode)
{
    filter_array *f = (filter_array *)filters;
    if (name && f->count < 8) f->names[f->count++] = name;
}
void CPDEFilterArray_Delete(handle filters) { free((void *)filters); }

/* Images: samples of width by height pixels, placed on the page by a matrix. */
enum { PDE_IMAGE = 3 };
typedef struct {
    int refs;
    int type;
    int width, height, bpc, comps;
    fixed_matrix matrix;
    unsigned char *data;
    size_t len;
    colorspace *cs;
} image;

handle CPDEImage_Create(const image_attrs *attrs, const fixed_matrix *matrix, int flags, handle cs,
                        const void *color, handle filters, handle stream, const unsigned char *data, int length)
{
    image *im = calloc(1, sizeof(image));
    im->refs = 1;
    im->type = PDE_IMAGE;
    im->width = attrs->width;
    im->height = attrs->height;
    im->bpc = attrs->bpc > 0 ? attrs->bpc : 8;
    im->matrix = *matrix;
    buffer *b = (buffer *)stream;
    const unsigned char *source = b ? b->data : data;
    im->len = b ? b->len : (size_t)(length > 0 ? length : 0);
    im->data = malloc(im->len ? im->len : 1);
    if (im->len) memcpy(im->data, source, im->len);
    im->cs = (colorspace *)cs;
    if (im->cs) im->cs->refs++;
    /* The components follow from the samples given: rows of width * comps * bpc bits. */
    long row_bits = (long)im->width * im->bpc;
    long rows = im->height > 0 ? im->height : 1;
    int comps = row_bits > 0 ? (int)((long)(im->len * 8) / rows / row_bits) : 1;
    if (im->cs && im->cs->lookup) comps = 1;
    im->comps = comps >= 4 ? 4 : comps >= 3 ? 3 : 1;
    if (im->cs && !im->cs->comps) im->cs->comps = im->comps;
    return (handle)im;
}
int CPDEElement_GetType(handle element) { return ((image *)element)->type; }
static void text_free(handle element);
static void container_release(handle element);
void CPDEElement_Release(handle element)
{
    image *im = (image *)element;
    if (im && im->type == 12 /* PDE_CONTAINER */) { container_release(element); return; }
    if (im && im->type != PDE_IMAGE) { text_free(element); return; }
    if (im && --im->refs <= 0) {
        CPDEColorSpace_Release((handle)im->cs);
        free(im->data);
        free(im);
    }
}

/* Content: the images of a page, in drawing order. */
typedef struct { int count; image **items; } content;

static void content_add(content *c, int preceding, image *im)
{
    int at = preceding < 0 ? 0 : preceding + 1 > c->count ? c->count : preceding + 1;
    c->items = realloc(c->items, sizeof(image *) * (c->count + 1));
    memmove(c->items + at + 1, c->items + at, sizeof(image *) * (c->count - at));
    c->items[at] = im;
    c->count++;
    im->refs++;
}
/* A marked-content container: its tag and the elements it holds. Marks are not written: a
   container added to content adds its elements in its place. */
enum { PDE_CONTAINER = 12 };
typedef struct { int refs; int type; handle tag; content items; } container;
handle CPDEContainer_Create(handle tag, handle properties, int inline_properties)
{
    container *k = calloc(1, sizeof(container));
    k->refs = 1;
    k->type = PDE_CONTAINER;
    k->tag = tag;
    return (handle)k;
}
static void container_release(handle element)
{
    container *k = (container *)element;
    if (--k->refs > 0) return;
    for (int i = 0; i < k->items.count; i++) CPDEElement_Release((handle)k->items.items[i]);
    free(k->items.items);
    free(k);
}
void CPDEContainer_SetMCTag(handle k, handle tag) { ((container *)k)->tag = tag; }
void CPDEContainer_SetContent(handle k, handle c)
{
    content *from = (content *)c, *to = &((container *)k)->items;
    for (int i = 0; i < from->count; i++) content_add(to, to->count - 1, from->items[i]);
}
handle CPDEContent_Create(void) { return (handle)calloc(1, sizeof(content)); }
void CPDEContent_Delete(handle c)
{
    content *ct = (content *)c;
    for (int i = 0; i < ct->count; i++) CPDEElement_Release((handle)ct->items[i]);
    free(ct->items);
    free(ct);
}
void CPDEContent_AddElement(handle c, int preceding, handle element)
{
    content *ct = (content *)c;
    if (((image *)element)->type != PDE_CONTAINER) { content_add(ct, preceding, (image *)element); return; }
    content *items = &((container *)element)->items;
    int at = preceding < 0 ? 0 : preceding + 1 > ct->count ? ct->count : preceding + 1;
    for (int i = 0; i < items->count; i++, at++) content_add(ct, at - 1, items->items[i]);
}
int CPDEContent_GetElementCount(handle c) { return ((content *)c)->count; }
handle CPDEContent_GetElement(handle c, int index)
{
    content *ct = (content *)c;
    if (index < 0 || index >= ct->count) return 0;
    ct->items[index]->refs++;
    return (handle)ct->items[index];
}

/* Pages and documents. A page belongs to one document; a document counts the references its
   wrappers and acquired pages hold, and is freed when the last is given back. */
typedef struct document document;
typedef struct { int refs; document *doc; fixed_rect box; content content; object *dict; } page;
struct document { int refs; int count; page **pages; object *root; };

static page *new_page(document *doc, const fixed_rect *box)
{
    page *p = calloc(1, sizeof(page));
    p->refs = 1;
    p->doc = doc;
    p->box = *box;
    return p;
}

static void page_release(page *p)
{
    if (p && --p->refs <= 0) {
        for (int i = 0; i < p->content.count; i++) CPDEElement_Release((handle)p->content.items[i]);
        free(p->content.items);
        free(p);
    }
}

static void doc_insert(document *d, int at, page *p)
{
    d->pages = realloc(d->pages, sizeof(page *) * (d->count + 1));
    memmove(d->pages + at + 1, d->pages + at, sizeof(page *) * (d->count - at));
    d->pages[at] = p;
    d->count++;
}

handle CPDFDocument_Create(void)
{
    document *d = calloc(1, sizeof(document));
    d->refs = 1;
    d->root = new_object(T_DICTIONARY, 0);
    return (handle)d;
}
int CPDDoc_GetPageCount(handle d) { return ((document *)d)->count; }
int CPDDoc_GetRefCount(handle d) { return d ? ((document *)d)->refs : 0; }
int CPDFDocument_GetFormat(handle d) { return 1; }
void CPDDoc_GetRoot(handle d, handle *root) { *root = (handle)((document *)d)->root; }
void CPDFDocument_Delete(handle doc)
{
    document *d = (document *)doc;
    if (d && --d->refs <= 0) {
        for (int i = 0; i < d->count; i++) page_release(d->pages[i]);
        free(d->pages);
        free(d);
    }
}

/* A copy of page p for another document, sharing its images. */
static page *copy_page(document *target, page *p)
{
    page *copy = new_page(target, &p->box);
    for (int i = 0; i < p->content.count; i++) content_add(&copy->content, i - 1, p->content.items[i]);
    return copy;
}

/* Inserts count pages of source from start after page at (-1: before the first, -2: after the last). */
void CPDDoc_InsertPages(handle doc, int at, handle source, int start, int count, uint16_t flags)
{
    document *d = (document *)doc, *s = (document *)source;
    int position = at == -2 ? d->count : at + 1;
    for (int i = 0; i < count && start + i < s->count; i++)
        doc_insert(d, position + i, copy_page(d, s->pages[start + i]));
}
void CPDDoc_ReplacePages(handle doc, int at, handle source, int start, int count, uint16_t keep)
{
    document *d = (document *)doc, *s = (document *)source;
    for (int i = 0; i < count && start + i < s->count && at + i < d->count; i++) {
        page_release(d->pages[at + i]);
        d->pages[at + i] = copy_page(d, s->pages[start + i]);
    }
}

handle CPDPage_Acquire(handle doc, int index)
{
    document *d = (document *)doc;
    if (index < 0 || index >= d->count) return 0;
    d->refs++;
    d->pages[index]->refs++;
    return (handle)d->pages[index];
}
/* A new page after page index (-1: the first page). */
handle CPDPage_Create(handle doc, int index, const fixed_rect *box)
{
    document *d = (document *)doc;
    page *p = new_page(d, box);
    int at = index < 0 ? 0 : index + 1 > d->count ? d->count : index + 1;
    doc_insert(d, at, p);
    d->refs++;
    p->refs++;
    return (handle)p;
}
void CPDPage_Release(handle p) { page_release((page *)p); }
handle CPDPage_AcquireContent(handle p) { return (handle)&((page *)p)->content; }
int CPDPage_SetContent(handle p) { return 1; }
void CPDPage_ReleaseContent(handle p) {}
/* The page's dictionary, made when first asked for; the writer writes its own page objects. */
handle CPDPage_GetDictionary(handle p)
{
    page *pg = (page *)p;
    if (!pg->dict) pg->dict = new_object(T_DICTIONARY, 0);
    return (handle)pg->dict;
}
void CPDPage_GetMediaBox(handle p, fixed_rect *box) { *box = ((page *)p)->box; }

/* One sample of an image as 0..255 RGB. */
static void image_rgb(const image *im, int x, int y, unsigned char rgb[3])
{
    size_t row = ((size_t)im->width * im->comps * im->bpc + 7) / 8;
    const unsigned char *line = im->data + row * y;
    if (row * (y + 1) > im->len) { rgb[0] = rgb[1] = rgb[2] = 0; return; }
    int v[4] = {0, 0, 0, 0};
    for (int c = 0; c < im->comps; c++) {
        long bit = ((long)x * im->comps + c) * im->bpc;
        if (im->bpc == 8) v[c] = line[bit / 8];
        else if (im->bpc == 16) v[c] = line[bit / 8];
        else v[c] = ((line[bit / 8] >> (8 - im->bpc - bit % 8)) & ((1 << im->bpc) - 1)) * 255 / ((1 << im->bpc) - 1);
    }
    if (im->cs && im->cs->lookup) {
        int index = im->bpc < 8 ? v[0] * ((1 << im->bpc) - 1) / 255 : v[0];
        if (index * 3 + 2 < im->cs->lookup_len) {
            rgb[0] = im->cs->lookup[index * 3]; rgb[1] = im->cs->lookup[index * 3 + 1]; rgb[2] = im->cs->lookup[index * 3 + 2];
        }
        return;
    }
    if (im->comps == 1) { rgb[0] = rgb[1] = rgb[2] = (unsigned char)v[0]; }
    else if (im->comps == 3) { rgb[0] = (unsigned char)v[0]; rgb[1] = (unsigned char)v[1]; rgb[2] = (unsigned char)v[2]; }
    else { for (int c = 0; c < 3; c++) { int k = 255 - v[c] - v[3]; rgb[c] = (unsigned char)(k < 0 ? 0 : k); } }
}

/* Draws the page into the clip rectangle's pixels, 24-bit RGB rows of stride bytes, on the background. */
int CPDPage_DrawToMem(handle pg, int smooth, uint32_t background, clip_rect *clip, uint32_t orientation,
                      unsigned char *data, int stride, int max_res)
{
    page *p = (page *)pg;
    int width = (int)(clip->right - clip->left), height = (int)(clip->bottom - clip->top);
    if (height < 0) height = -height;
    for (int y = 0; y < height; y++)
        for (int x = 0; x < width; x++) {
            unsigned char *px = data + (size_t)y * stride + x * 3;
            px[0] = (background >> 16) & 255; px[1] = (background >> 8) & 255; px[2] = background & 255;
        }
    double page_w = (p->box.right - p->box.left) / 65536.0, page_h = (p->box.top - p->box.bottom) / 65536.0;
    if (page_w < 0) page_w = -page_w;
    if (page_h < 0) page_h = -page_h;
    if (page_w == 0 || page_h == 0) return 0;
    double sx = width / page_w, sy = height / page_h;
    for (int i = 0; i < p->content.count; i++) {
        image *im = p->content.items[i];
        if (im->type != PDE_IMAGE) continue;
        double w = im->matrix.a / 65536.0, h = im->matrix.d / 65536.0, e = im->matrix.h / 65536.0, f = im->matrix.v / 65536.0;
        int x0 = (int)(e * sx), x1 = (int)((e + w) * sx), y0 = (int)((page_h - f - h) * sy), y1 = (int)((page_h - f) * sy);
        if (x1 <= x0 || y1 <= y0 || im->width <= 0 || im->height <= 0) continue;
        for (int y = y0 < 0 ? 0 : y0; y < y1 && y < height; y++)
            for (int x = x0 < 0 ? 0 : x0; x < x1 && x < width; x++) {
                int ix = (int)((long)(x - x0) * im->width / (x1 - x0)), iy = (int)((long)(y - y0) * im->height / (y1 - y0));
                image_rgb(im, ix, iy, data + (size_t)y * stride + x * 3);
            }
    }
    return 0;
}

/* Fonts: a base font known by its name, type and encoding, with the widths of its codes
   first..last in thousandths of an em. */
enum { PDE_TEXT = 1, PDE_FONT = 8 };
typedef struct { int refs; int type; handle name, subtype, encoding; int first, last; int widths[256]; } font;

handle CPDEFont_Create(handle name, handle subtype, handle encoding, int first, int last, const int *widths)
{
    font *f = calloc(1, sizeof(font));
    f->refs = 1;
    f->type = PDE_FONT;
    f->name = name;
    f->subtype = subtype;
    f->encoding = encoding;
    f->first = first < 0 ? 0 : first;
    f->last = last > 255 ? 255 : last;
    for (int c = 0; c < 256; c++)
        f->widths[c] = widths && c >= f->first && c <= f->last ? widths[c - f->first] : 500;
    return (handle)f;
}
void CPDEFont_Release(handle f) { if (f && --((font *)f)->refs <= 0) free((void *)f); }
handle CPDEFont_GetName(handle f) { return ((font *)f)->name; }
handle CPDEFont_GetSubtype(handle f) { return ((font *)f)->subtype; }
handle CPDEFont_GetEncoding(handle f) { return ((font *)f)->encoding; }
/* The engine has no font programs: a request to embed, subset or write widths or a Unicode map
   does nothing, and the font is written as a base font. */

void CPDEFont_CreateToUnicodeNow(handle f, handle doc) { }
void CPDEFont_CreateWidthsNow(handle f, handle doc) { }
void CPDEFont_SubsetNow(handle f, handle doc) { }
void CPDEFont_EmbedNow(handle f, handle doc) { }

/* Text: runs of one-byte codes, each with its font, matrix, graphic and text state. Lengths
   and spacings are fixed-point (16.16); the horizontal scale is a percentage. */
typedef struct { handle stroke_space, fill_space; int32_t line_width, miter_limit, flatness; } gstate;
typedef struct { int32_t char_spacing, word_spacing, scale, leading, rise, font_size, render_mode; } text_state;
typedef struct { font *f; fixed_matrix matrix, stroke; gstate gs; text_state ts; unsigned char *codes; int len; } text_run;
typedef struct { int refs; int type; int count; text_run *runs; } text;

handle CPDEText_Create(void)
{
    text *t = calloc(1, sizeof(text));
    t->refs = 1;
    t->type = PDE_TEXT;
    return (handle)t;
}
static void text_free(handle element)
{
    text *t = (text *)element;
    if (--t->refs > 0) return;
    for (int i = 0; i < t->count; i++) { CPDEFont_Release((handle)t->runs[i].f); free(t->runs[i].codes); }
    free(t->runs);
    free(t);
}
static int text_add(text *t, int index, const unsigned char *codes, int len, handle f,
                    const gstate *gs, const text_state *ts, const fixed_matrix *matrix, const fixed_matrix *stroke)
{
    int at = index < 0 || index > t->count ? t->count : index;
    t->runs = realloc(t->runs, sizeof(text_run) * (t->count + 1));
    memmove(t->runs + at + 1, t->runs + at, sizeof(text_run) * (t->count - at));
    text_run *r = &t->runs[at];
    memset(r, 0, sizeof *r);
    r->f = (font *)f;
    if (r->f) r->f->refs++;
    if (matrix) r->matrix = *matrix; else r->matrix.a = r->matrix.d = 65536;
    if (stroke) r->stroke = *stroke; else r->stroke.a = r->stroke.d = 65536;
    if (gs) r->gs = *gs;
    if (ts) r->ts = *ts; else { r->ts.scale = 100 << 16; r->ts.font_size = 65536; }
    r->codes = malloc(len > 0 ? len : 1);
    if (len > 0) memcpy(r->codes, codes, len);
    r->len = len;
    t->count++;
    return at;
}
int CPDEText_Add(handle t, int flags, int index, const char *codes, int len, handle f,
                 const gstate *gs, const text_state *ts, const fixed_matrix *matrix, const fixed_matrix *stroke)
{
    return text_add((text *)t, index, (const unsigned char *)codes, len, f, gs, ts, matrix, stroke);
}
/* Text given as UTF-16LE, ended by the one zero byte the caller appends (so at the first code unit
   whose low byte is zero); codes above 255 become '?'. */
int CPDEText_AddEncoded(handle t, int flags, int index, const unsigned char *utf16, handle f,
                        const gstate *gs, const text_state *ts, const fixed_matrix *matrix)
{
    int len = 0;
    while (utf16[len * 2]) len++;
    unsigned char *codes = malloc(len ? len : 1);
    for (int i = 0; i < len; i++) codes[i] = utf16[i * 2 + 1] ? '?' : utf16[i * 2];
    int at = text_add((text *)t, index, codes, len, f, gs, ts, matrix, NULL);
    free(codes);
    return at;
}
int CPDEText_GetRunsCount(handle t) { return ((text *)t)->count; }
int CPDEText_GetCharCount(handle t)
{
    int n = 0;
    for (int i = 0; i < ((text *)t)->count; i++) n += ((text *)t)->runs[i].len;
    return n;
}
/* The run an index names: a run's index, or the run holding that character (its offset in *at). */
static text_run *text_find(handle t, int flags, int index, int *at)
{
    text *tx = (text *)t;
    *at = -1;
    if (flags & 2) {
        for (int i = 0; i < tx->count; i++) {
            if (index < tx->runs[i].len) { *at = index; return &tx->runs[i]; }
            index -= tx->runs[i].len;
        }
        return NULL;
    }
    return index >= 0 && index < tx->count ? &tx->runs[index] : NULL;
}
int CPDEText_GetText(handle t, int flags, int index, unsigned char *data, int length)
{
    int at;
    text_run *r = text_find(t, flags, index, &at);
    if (!r) return 0;
    const unsigned char *from = at < 0 ? r->codes : r->codes + at;
    int len = at < 0 ? r->len : 1;
    if (data) memcpy(data, from, length < len ? length : len);
    return len;
}
int CPDEText_GetByteCount(handle t, int flags, int index) { return CPDEText_GetText(t, flags, index, NULL, 0); }
handle CPDEText_GetFont(handle t, int flags, int index)
{
    int at;
    text_run *r = text_find(t, flags, index, &at);
    if (r && r->f) r->f->refs++;
    return r ? (handle)r->f : 0;
}
void CPDEText_GetTextMatrix(handle t, int flags, int index, fixed_matrix *m) { int at; text_run *r = text_find(t, flags, index, &at); if (r) *m = r->matrix; }
void CPDEText_GetStrokeMatrix(handle t, int flags, int index, fixed_matrix *m) { int at; text_run *r = text_find(t, flags, index, &at); if (r) *m = r->stroke; }
void CPDEText_GetTextState(handle t, int flags, int index, text_state *ts) { int at; text_run *r = text_find(t, flags, index, &at); if (r) *ts = r->ts; }
void CPDEText_GetGState(handle t, int flags, int index, gstate *gs) { int at; text_run *r = text_find(t, flags, index, &at); if (r) *gs = r->gs; }
void CPDEText_RunSetState(handle t, int index, const text_state *ts) { int at; text_run *r = text_find(t, 1, index, &at); if (r && ts) r->ts = *ts; }
void CPDEText_RunSetMatrix(handle t, int index, const fixed_matrix *m) { int at; text_run *r = text_find(t, 1, index, &at); if (r && m) r->matrix = *m; }
void CPDEText_Remove(handle t, int flags, int index, int count)
{
    text *tx = (text *)t;
    if (index < 0 || index >= tx->count) return;
    if (count > tx->count - index) count = tx->count - index;
    for (int i = index; i < index + count; i++) { CPDEFont_Release((handle)tx->runs[i].f); free(tx->runs[i].codes); }
    memmove(tx->runs + index, tx->runs + index + count, sizeof(text_run) * (tx->count - index - count));
    tx->count -= count;
}
/* Width of codes in text space: font widths times size and scale, plus the spacings. */
static double run_width(const text_run *r, int from, int len)
{
    double size = r->ts.font_size / 65536.0, w = 0;
    for (int i = from; i < from + len; i++) {
        w += (r->f ? r->f->widths[r->codes[i]] : 500) / 1000.0 * size + r->ts.char_spacing / 65536.0;
        if (r->codes[i] == ' ') w += r->ts.word_spacing / 65536.0;
    }
    return w * r->ts.scale / 65536.0 / 100.0;
}
/* The bounds on the page: the run's (or character's) advance and one text unit high, through
   its matrix. */
void CPDEText_GetBBox(handle t, int flags, int index, fixed_rect *box)
{
    int at;
    text_run *r = text_find(t, flags, index, &at);
    if (!r) return;
    double x0 = at < 0 ? 0 : run_width(r, 0, at), x1 = x0 + run_width(r, at < 0 ? 0 : at, at < 0 ? r->len : 1);
    double y1 = r->ts.font_size / 65536.0, rise = r->ts.rise / 65536.0;
    double a = r->matrix.a / 65536.0, b = r->matrix.b / 65536.0, c = r->matrix.c / 65536.0, d = r->matrix.d / 65536.0;
    double h = r->matrix.h / 65536.0, v = r->matrix.v / 65536.0;
    double xs[4] = {x0, x1, x0, x1}, ys[4] = {rise, rise, rise + y1, rise + y1};
    double l = 1e30, rt = -1e30, bt = 1e30, tp = -1e30;
    for (int i = 0; i < 4; i++) {
        double px = a * xs[i] + c * ys[i] + h, py = b * xs[i] + d * ys[i] + v;
        if (px < l) l = px;
        if (px > rt) rt = px;
        if (py < bt) bt = py;
        if (py > tp) tp = py;
    }
    box->left = (int32_t)(l * 65536); box->right = (int32_t)(rt * 65536);
    box->bottom = (int32_t)(bt * 65536); box->top = (int32_t)(tp * 65536);
}
static void text_ops(buffer *ops, handle element, int k)
{
    text *t = (text *)element;
    for (int i = 0; i < t->count; i++) {
        text_run *r = &t->runs[i];
        fixed_matrix *m = &r->matrix;
        buf_printf(ops, "BT /F%d %.4f Tf %.4f %.4f %.4f %.4f %.4f %.4f Tm %.4f Tz %d Tr (", k, r->ts.font_size / 65536.0,
                   m->a / 65536.0, m->b / 65536.0, m->c / 65536.0, m->d / 65536.0, m->h / 65536.0, m->v / 65536.0,
                   r->ts.scale / 65536.0, r->ts.render_mode);
        for (int j = 0; j < r->len; j++) {
            unsigned char c = r->codes[j];
            if (c == '(' || c == ')' || c == '\\') buf_printf(ops, "\\%c", c);
            else if (c < 32 || c > 126) buf_printf(ops, "\\%03o", c);
            else buf_add(ops, &c, 1);
        }
        buf_printf(ops, ") Tj ET\n");
    }
}
/* The font of a text element's first run, as a base font dictionary. */
static void text_font(buffer *out, handle element, int obj)
{
    text *t = (text *)element;
    font *f = t->count ? t->runs[0].f : NULL;
    const char *name = f && f->name ? (const char *)f->name : "Helvetica";
    const char *subtype = f && f->subtype ? (const char *)f->subtype : "Type1";
    buf_printf(out, "%d 0 obj\n<< /Type /Font /Subtype /%s /BaseFont /%s", obj, subtype, name);
    if (f && f->encoding && *(const char *)f->encoding) buf_printf(out, " /Encoding /%s", (const char *)f->encoding);
    buf_printf(out, " >>\nendobj\n");
}

/* Writing: a catalog, the page tree, and for each page its dictionary, content and images. */
static const char *device_space(int comps) { return comps == 4 ? "DeviceCMYK" : comps == 3 ? "DeviceRGB" : "DeviceGray"; }

static buffer *write_pdf(document *d)
{
    buffer *out = calloc(1, sizeof(buffer));
    long *offsets = NULL;
    int objects = 2, count = 0;
    for (int i = 0; i < d->count; i++) objects += 2 + d->pages[i]->content.count;
    offsets = calloc((size_t)objects + 1, sizeof(long));
    buf_printf(out, "%%PDF-1.4\n%%\xE2\xE3\xCF\xD3\n");
    offsets[++count] = (long)out->len;
    buf_printf(out, "1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
    offsets[++count] = (long)out->len;
    buf_printf(out, "2 0 obj\n<< /Type /Pages /Count %d /Kids [", d->count);
    int next = 3;
    for (int i = 0; i < d->count; i++) {
        buf_printf(out, " %d 0 R", next);
        next += 2 + d->pages[i]->content.count;
    }
    buf_printf(out, " ] >>\nendobj\n");
    next = 3;
    for (int i = 0; i < d->count; i++) {
        page *p = d->pages[i];
        int page_obj = next, content_obj = next + 1;
        offsets[++count] = (long)out->len;
        buf_printf(out, "%d 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [%.4f %.4f %.4f %.4f] /Contents %d 0 R /Resources << /XObject <<",
                   page_obj, p->box.left / 65536.0, p->box.bottom / 65536.0, p->box.right / 65536.0, p->box.top / 65536.0, content_obj);
        for (int k = 0; k < p->content.count; k++)
            if (p->content.items[k]->type == PDE_IMAGE) buf_printf(out, " /Im%d %d 0 R", k, content_obj + 1 + k);
        buf_printf(out, " >> /Font <<");
        for (int k = 0; k < p->content.count; k++)
            if (p->content.items[k]->type != PDE_IMAGE) buf_printf(out, " /F%d %d 0 R", k, content_obj + 1 + k);
        buf_printf(out, " >> >> >>\nendobj\n");
        buffer ops = {0};
        for (int k = 0; k < p->content.count; k++) {
            if (p->content.items[k]->type != PDE_IMAGE) { text_ops(&ops, (handle)p->content.items[k], k); continue; }
            fixed_matrix *m = &p->content.items[k]->matrix;
            buf_printf(&ops, "q %.4f %.4f %.4f %.4f %.4f %.4f cm /Im%d Do Q\n", m->a / 65536.0, m->b / 65536.0, m->c / 65536.0, m->d / 65536.0, m->h / 65536.0, m->v / 65536.0, k);
        }
        offsets[++count] = (long)out->len;
        buf_printf(out, "%d 0 obj\n<< /Length %zu >>\nstream\n", content_obj, ops.len);
        if (ops.len) buf_add(out, ops.data, ops.len);
        buf_printf(out, "\nendstream\nendobj\n");
        free(ops.data);
        for (int k = 0; k < p->content.count; k++) {
            image *im = p->content.items[k];
            offsets[++count] = (long)out->len;
            if (im->type != PDE_IMAGE) { text_font(out, (handle)im, content_obj + 1 + k); continue; }
            buf_printf(out, "%d 0 obj\n<< /Type /XObject /Subtype /Image /Width %d /Height %d /BitsPerComponent %d /ColorSpace ",
                       content_obj + 1 + k, im->width, im->height, im->bpc);
            if (im->cs && im->cs->lookup) {
                buf_printf(out, "[/Indexed /DeviceRGB %d <", im->cs->hival);
                for (int j = 0; j < im->cs->lookup_len; j++) buf_printf(out, "%02X", im->cs->lookup[j]);
                buf_printf(out, ">]");
            } else {
                buf_printf(out, "/%s", device_space(im->comps));
            }
            buf_printf(out, " /Length %zu >>\nstream\n", im->len);
            buf_add(out, im->data, im->len);
            buf_printf(out, "\nendstream\nendobj\n");
        }
        next += 2 + p->content.count;
    }
    long xref = (long)out->len;
    buf_printf(out, "xref\n0 %d\n0000000000 65535 f \n", count + 1);
    for (int i = 1; i <= count; i++) buf_printf(out, "%010ld 00000 n \n", offsets[i]);
    buf_printf(out, "trailer\n<< /Size %d /Root 1 0 R >>\nstartxref\n%ld\n%%%%EOF\n", count + 1, xref);
    free(offsets);
    out->refs = 1;
    return out;
}

/* Saves the document into a buffer, handed back as both the stream and the storage that holds it. */
void CPDFDocument_SaveDocumentToFile(handle doc, int flags, int major, int minor, handle *stream, handle *storage)
{
    buffer *b = write_pdf((document *)doc);
    *stream = (handle)b;
    *storage = (handle)b;
}

/* Reading: the page objects of a PDF, with their media boxes, and the unfiltered images their
   content stream draws with a cm matrix. */
static const unsigned char *find(const unsigned char *from, const unsigned char *end, const char *text)
{
    size_t n = strlen(text);
    for (const unsigned char *p = from; p + n <= end; p++)
        if (memcmp(p, text, n) == 0) return p;
    return NULL;
}

/* The body of object number n: from after "n 0 obj" to "endobj". */
static const unsigned char *object_body(const unsigned char *data, const unsigned char *end, int n, const unsigned char **body_end)
{
    char head[32];
    snprintf(head, sizeof head, "%d 0 obj", n);
    for (const unsigned char *p = find(data, end, head); p; p = find(p + 1, end, head)) {
        if (p == data || p[-1] == '\n' || p[-1] == '\r' || p[-1] == ' ') {
            const unsigned char *stop = find(p, end, "endobj");
            *body_end = stop ? stop : end;
            return p + strlen(head);
        }
    }
    return NULL;
}

static int key_int(const unsigned char *from, const unsigned char *end, const char *key, int fallback)
{
    const unsigned char *k = find(from, end, key);
    return k ? atoi((const char *)k + strlen(key)) : fallback;
}

static const unsigned char *stream_data(const unsigned char *body, const unsigned char *end, size_t *len)
{
    const unsigned char *s = find(body, end, "stream");
    if (!s) return NULL;
    s += 6;
    if (*s == '\r') s++;
    if (*s == '\n') s++;
    *len = (size_t)key_int(body, s, "/Length", 0);
    return s + *len <= end + 16 ? s : NULL;
}

static void read_page(document *d, const unsigned char *data, const unsigned char *end, const unsigned char *body, const unsigned char *body_end)
{
    fixed_rect box = {0, 792 << 16, 612 << 16, 0};
    const unsigned char *mb = find(body, body_end, "/MediaBox");
    if (mb) {
        double l, b, r, t;
        const unsigned char *open = find(mb, body_end, "[");
        if (open && sscanf((const char *)open + 1, "%lf %lf %lf %lf", &l, &b, &r, &t) == 4) {
            box.left = (int32_t)(l * 65536); box.bottom = (int32_t)(b * 65536);
            box.right = (int32_t)(r * 65536); box.top = (int32_t)(t * 65536);
        }
    }
    page *p = new_page(d, &box);
    doc_insert(d, d->count, p);
    const unsigned char *contents_end, *contents = object_body(data, end, key_int(body, body_end, "/Contents", -1), &contents_end);
    size_t ops_len = 0;
    const unsigned char *ops = contents ? stream_data(contents, contents_end, &ops_len) : NULL;
    const unsigned char *xobjects = find(body, body_end, "/XObject");
    for (int k = 0; ops && xobjects; k++) {
        char name[16];
        snprintf(name, sizeof name, "/Im%d", k);
        const unsigned char *ref = find(xobjects, body_end, name);
        const unsigned char *use = find(ops, ops + ops_len, name);
        if (!ref || !use) break;
        const unsigned char *im_end, *im_body = object_body(data, end, atoi((const char *)ref + strlen(name)), &im_end);
        if (!im_body || find(im_body, im_end, "/Filter")) continue;
        double m[6] = {0};
        const unsigned char *q = use;
        while (q > ops && q[-1] != 'q') q--;
        if (sscanf((const char *)q, "%lf %lf %lf %lf %lf %lf cm", &m[0], &m[1], &m[2], &m[3], &m[4], &m[5]) != 6) continue;
        size_t len = 0;
        const unsigned char *samples = stream_data(im_body, im_end, &len);
        if (!samples) continue;
        image_attrs attrs = {0};
        attrs.width = key_int(im_body, im_end, "/Width", 0);
        attrs.height = key_int(im_body, im_end, "/Height", 0);
        attrs.bpc = key_int(im_body, im_end, "/BitsPerComponent", 8);
        fixed_matrix matrix = {(int32_t)(m[0] * 65536), (int32_t)(m[1] * 65536), (int32_t)(m[2] * 65536), (int32_t)(m[3] * 65536), (int32_t)(m[4] * 65536), (int32_t)(m[5] * 65536)};
        image *im = (image *)CPDEImage_Create(&attrs, &matrix, 0, 0, NULL, 0, 0, samples, (int)len);
        content_add(&p->content, p->content.count - 1, im);
        CPDEElement_Release((handle)im);
    }
}

static handle open_pdf(const unsigned char *data, size_t length)
{
    const unsigned char *end = data + length;
    if (length < 5 || !find(data, data + (length < 1024 ? length : 1024), "%PDF-")) return 0;
    document *d = (document *)CPDFDocument_Create();
    for (const unsigned char *p = find(data, end, "/Type"); p; p = find(p + 1, end, "/Type")) {
        const unsigned char *v = p + 5;
        while (v < end && (*v == ' ' || *v == '\r' || *v == '\n')) v++;
        if (v + 5 > end || memcmp(v, "/Page", 5) != 0 || (v + 5 < end && v[5] == 's')) continue;
        const unsigned char *body = p, *body_end = find(p, end, "endobj");
        while (body > data && !(body[0] == 'o' && body[1] == 'b' && body[2] == 'j')) body--;
        read_page(d, data, end, body, body_end ? body_end : end);
    }
    return (handle)d;
}

handle CPDFDocument_OpenBuffer(int format, const unsigned char *data, int length, const char *password, void *auth)
{
    return open_pdf(data, (size_t)length);
}

handle CPDFDocument_OpenFileName(int format, const char *name, const char *password, void *auth)
{
    FILE *f = fopen(name, "rb");
    if (!f) return 0;
    buffer b = {0};
    unsigned char chunk[65536];
    size_t n;
    while ((n = fread(chunk, 1, sizeof chunk, f)) > 0) buf_add(&b, chunk, n);
    fclose(f);
    handle d = open_pdf(b.data, b.len);
    free(b.data);
    return d;
}

/* An image's attributes and samples. */
void CPDEImage_GetAttrs(handle element, image_attrs *attrs)
{
    image *im = (image *)element;
    attrs->width = im->width;
    attrs->height = im->height;
    attrs->bpc = im->bpc;
}
int CPDEImage_GetDataLen(handle element) { return (int)((image *)element)->len; }
void CPDEImage_GetData(handle element, int flags, unsigned char *data) { memcpy(data, ((image *)element)->data, ((image *)element)->len); }

/* Preflight: the engine checks that a document which draws in device colour spaces carries an
   output intent, as PDF/A and PDF/X ask; the component's own checks (metadata) are added to the
   report by the managed side. */
enum { R_SUCCESS = 0, R_INCOMPLIANT_DOCUMENT = 1, R_INCOMPLIANT_PAGE = 2, R_INCOMPLIANT_OUTPUT_INTENT = 49 };
enum { S_FIXED = 0, S_WARNING = 1, S_FIXABLE = 2, S_FAILED = 3, S_UNFIXABLE = 4 };
typedef struct report { int code, status; char description[256]; int count; struct report **records; } report;

static report *new_report(int code, int status, const char *description)
{
    report *r = calloc(1, sizeof(report));
    r->code = code;
    r->status = status;
    snprintf(r->description, sizeof r->description, "%s", description);
    return r;
}

static void report_add(report *parent, report *record)
{
    parent->records = realloc(parent->records, sizeof(report *) * (parent->count + 1));
    parent->records[parent->count++] = record;
}

handle CPDFPreflight_Create(handle doc) { ((document *)doc)->refs++; return doc; }
void CPDFPreflight_Delete(handle preflight) { CPDFDocument_Delete(preflight); }

handle CPDFPreflight_VerifyCompliance(handle preflight, int profile, int start, int count)
{
    document *d = (document *)preflight;
    report *root = new_report(R_SUCCESS, S_FIXED, "Document");
    int has_intent = CPDFBasDict_Known((handle)d->root, CPDFAtom_FromString("OutputIntents"));
    int last = count < 0 || start + count > d->count ? d->count : start + count;
    for (int i = start < 0 ? 0 : start; i < last; i++) {
        page *p = d->pages[i];
        int device = 0;
        for (int k = 0; k < p->content.count; k++) device |= p->content.items[k]->type == PDE_IMAGE && !(p->content.items[k]->cs && p->content.items[k]->cs->lookup);
        if (device && !has_intent) {
            char text[64];
            snprintf(text, sizeof text, "Page %d", i + 1);
            report *pg = new_report(R_INCOMPLIANT_PAGE, S_FIXABLE, text);
            report_add(pg, new_report(R_INCOMPLIANT_OUTPUT_INTENT, S_FIXABLE, "Device colour without an output intent"));
            report_add(root, pg);
            root->code = R_INCOMPLIANT_DOCUMENT;
            root->status = S_FIXABLE;
        }
    }
    return (handle)root;
}

int CPDFPreflightReport_GetDescriptionLength(void) { return 256; }
int CPDFPreflightReport_GetDescription(handle r, char *text) { strcpy(text, ((report *)r)->description); return (int)strlen(text); }
int CPDFPreflightReport_GetCode(handle r) { return ((report *)r)->code; }
int CPDFPreflightReport_GetStatus(handle r) { return ((report *)r)->status; }
int CPDFPreflightReport_GetRecordCount(handle r) { return ((report *)r)->count; }
handle CPDFPreflightReport_GetRecord(handle r, int index) { return (handle)((report *)r)->records[index]; }
void CPDFPreflightReport_Delete(handle r)
{
    report *rep = (report *)r;
    for (int i = 0; i < rep->count; i++) CPDFPreflightReport_Delete((handle)rep->records[i]);
    free(rep->records);
    free(rep);
}
