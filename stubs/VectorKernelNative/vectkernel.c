/*
 * Stand-in for the native vector kernel igvectkernel.dll that ImageGear.Vector (103) binds through
 * UUD, WrapperWindowsVector and LibUtilsGlobalUndeclared. The kernel (a drawing engine that stores,
 * renders and transforms vector drawings) can't be had here. This stand-in keeps a drawing's
 * entities in memory: it makes and frees a drawing, creates entities of a type, finds them by
 * id and index, keeps an entity's id, colour, line type, a line's end points and an arc's radius,
 * holds the drawing's content block with the entities added to it, its line types and views
 * (with their background colours), a polyline's vertices, a polygon's paths, an ellipse's centre
 * and radii and a text's position and characters, and measures the content's extent. Rendering is plain: the background of the first view, then
 * the content's lines, polylines and polygon and ellipse outlines one pixel wide in their colours, the extent fitted to the buffer. It also
 * serves the raster callbacks a format library is handed (pixels kept per entity). Only
 * these entry points are
 * exported; the others the bindings declare are not served, so a call to one stops with
 * EntryPointNotFoundException. ImageGear.Vector.dll.config maps the DLL name to this library.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/VectorKernelNative/libigvectkernel.so stubs/VectorKernelNative/vectkernel.c -lm
 */
#include <stdlib.h>
#include <string.h>
#include <math.h>

typedef struct point3d { float x, y, z; } point3d;
typedef struct color { unsigned char r, g, b, a; } color;
typedef struct colorex { color c; int flags; } colorex;
typedef struct minmax { float xmin, xmax, ymin, ymax, zmin, zmax; } minmax;

typedef struct vertex { point3d p; unsigned int flags; } vertex;

typedef struct list {
    void **items;
    int count;
    int capacity;
} list;

typedef struct entity {
    int type;
    char id[1024];
    float radius_x;
    float radius_y;
    point3d start;
    point3d end;
    colorex colour;
    int linetype;
    list content; /* the entities of a block */
    vertex *vertices; /* the vertices of a polyline */
    int vertex_count;
    int vertex_capacity;
    int path; /* the path of a polygon (POLYLINEEX) that UUD.QF gives */
    int raster_width;
    int raster_height;
    unsigned char *raster; /* the pixels of a raster entity */
} entity;

/* A view is an entity of its own type whose colour is the view's background. */
typedef struct entity view;
#define VIEW_TYPE (-1)
#define POLYLINEEX_TYPE 4
#define TEXT_TYPE 7
#define ELLIPSE_TYPE 5

typedef struct drawing {
    entity **items;
    int count;
    int capacity;
    entity *root;
    int linetypes;
    list views;
    int active_view;
} drawing;

static int add(list *l, void *item)
{
    if (l->count == l->capacity) {
        int capacity = l->capacity == 0 ? 16 : 2 * l->capacity;
        void **items = (void **)realloc(l->items, capacity * sizeof(void *));
        if (items == NULL)
            return -1;
        l->items = items;
        l->capacity = capacity;
    }
    l->items[l->count++] = item;
    return 0;
}

/* UUD.D: makes an empty drawing. */
int D(drawing **handle)
{
    *handle = (drawing *)calloc(1, sizeof(drawing));
    return *handle == NULL ? -1 : 0;
}

/* UUD.F: frees a drawing and its entities; a zero handle is ignored. */
int F(drawing *d)
{
    int i;
    if (d == NULL)
        return 0;
    for (i = 0; i < d->count; i++) {
        int k;
        if (d->items[i]->type == POLYLINEEX_TYPE || d->items[i]->type == TEXT_TYPE)
            for (k = 0; k < d->items[i]->content.count; k++) {
                free(((entity *)d->items[i]->content.items[k])->vertices);
                free(d->items[i]->content.items[k]);
            }
        free(d->items[i]->vertices);
        free(d->items[i]->raster);
        free(d->items[i]->content.items);
        free(d->items[i]);
    }
    free(d->items);
    if (d->root != NULL) {
        free(d->root->content.items);
        free(d->root);
    }
    for (i = 0; i < d->views.count; i++)
        free(d->views.items[i]);  /* views are not among the drawing's items */
    free(d->views.items);
    free(d);
    return 0;
}

/* UUD.RO: the licence information handed to the kernel. No key is made for it, so it is
   refused; the kernel's own work goes on without it. */
int RO(const char *licence)
{
    (void)licence;
    return -1;
}

/* UUD.FN: creates an entity of the given type and name in the drawing. */
int FN(drawing *d, int type, const char *name, entity **result)
{
    entity *e;
    *result = NULL;
    if (d == NULL)
        return -1;
    if (d->count == d->capacity) {
        int capacity = d->capacity == 0 ? 16 : 2 * d->capacity;
        entity **items = (entity **)realloc(d->items, capacity * sizeof(entity *));
        if (items == NULL)
            return -1;
        d->items = items;
        d->capacity = capacity;
    }
    e = (entity *)calloc(1, sizeof(entity));
    if (e == NULL)
        return -1;
    e->type = type;
    if (name != NULL)
        strncpy(e->id, name, sizeof(e->id) - 1);
    d->items[d->count++] = e;
    *result = e;
    return 0;
}

/* UUD.GN: the index of the first entity from start whose id is the given one, else -1. */
int GN(drawing *d, const char *id, int start, int *index)
{
    int i;
    *index = -1;
    if (d == NULL || id == NULL)
        return -1;
    for (i = start < 0 ? 0 : start; i < d->count; i++) {
        if (strcmp(d->items[i]->id, id) == 0) {
            *index = i;
            return 0;
        }
    }
    return -1;
}

/* UUD.HN: the entity at an index, or zero out of range. */
int HN(drawing *d, int index, entity **result)
{
    *result = NULL;
    if (d == NULL || index < 0 || index >= d->count)
        return -1;
    *result = d->items[index];
    return 0;
}

/* UUD.AE and get_entity_type: an entity's type. */
int AE(entity *e, int *type)
{
    if (e == NULL)
        return -1;
    *type = e->type;
    return 0;
}

int get_entity_type(entity *e, int *type)
{
    return AE(e, type);
}

/* put_entity_id and get_entity_id: an entity's id, read into a buffer of the given size. */
int put_entity_id(entity *e, const char *id)
{
    if (e == NULL || id == NULL)
        return -1;
    memset(e->id, 0, sizeof(e->id));
    strncpy(e->id, id, sizeof(e->id) - 1);
    return 0;
}

int get_entity_id(entity *e, char *buffer, int size)
{
    if (e == NULL || buffer == NULL || size <= 0)
        return -1;
    strncpy(buffer, e->id, size - 1);
    buffer[size - 1] = 0;
    return 0;
}

/* IGArcSetRadiusX and IGArcGetRadiusX: an arc's X radius. */
int IGArcSetRadiusX(entity *e, float radius)
{
    if (e == NULL)
        return -1;
    e->radius_x = radius;
    return 0;
}

int IGArcGetRadiusX(entity *e, float *radius)
{
    if (e == NULL)
        return -1;
    *radius = e->radius_x;
    return 0;
}

/* UUD.UF and UUD.WF: an ellipse's radii (its centre is placed with UUD.WE), read by
   get_ellipse_radiusX and get_ellipse_radiusY. */
int UF(entity *e, float radius)
{
    if (e == NULL)
        return -1;
    e->radius_x = radius;
    return 0;
}

int WF(entity *e, float radius)
{
    if (e == NULL)
        return -1;
    e->radius_y = radius;
    return 0;
}

int get_ellipse_radiusX(entity *e, float *radius)
{
    return IGArcGetRadiusX(e, radius);
}

int get_ellipse_radiusY(entity *e, float *radius)
{
    if (e == NULL)
        return -1;
    *radius = e->radius_y;
    return 0;
}

/* UUD.DO: the drawing's content, a block made on first use. */
int DO(drawing *d, entity **root)
{
    *root = NULL;
    if (d == NULL)
        return -1;
    if (d->root == NULL) {
        d->root = (entity *)calloc(1, sizeof(entity));
        if (d->root == NULL)
            return -1;
        d->root->type = 1; /* BLOCK */
    }
    *root = d->root;
    return 0;
}

/* UUD.DN: the drawing's content block, or zero when nothing was read into it. */
int DN(drawing *d, entity **root)
{
    *root = d == NULL ? NULL : d->root;
    return *root == NULL ? -1 : 0;
}

/* UUD.VO: the drawing is complete; the stand-in keeps nothing to update. */
int VO(drawing *d)
{
    return d == NULL ? -1 : 0;
}

/* UUD.GF and get_block_entitycont: the container of a block's entities. */
int GF(entity *block, list **content)
{
    *content = block == NULL ? NULL : &block->content;
    return *content == NULL ? -1 : 0;
}

int get_block_entitycont(entity *block, list **content)
{
    return GF(block, content);
}

/* UUD.CF: adds an entity to a container. */
int CF(list *content, entity *e)
{
    if (content == NULL || e == NULL)
        return -1;
    return add(content, e);
}

int get_entitycont_count(list *content, int *count)
{
    *count = content == NULL ? 0 : content->count;
    return content == NULL ? -1 : 0;
}

int get_entitycont_entity(list *content, int index, entity **result)
{
    *result = NULL;
    if (content == NULL || index < 0 || index >= content->count)
        return -1;
    *result = (entity *)content->items[index];
    return 0;
}

/* UUD.EQ and UUD.GQ: a line's start and end points, read by get_easyline_startpt/endpt. */
int EQ(entity *e, point3d *p)
{
    if (e == NULL)
        return -1;
    e->start = *p;
    return 0;
}

int GQ(entity *e, point3d *p)
{
    if (e == NULL)
        return -1;
    e->end = *p;
    return 0;
}

int get_easyline_startpt(entity *e, point3d *p)
{
    if (e == NULL)
        return -1;
    *p = e->start;
    return 0;
}

int get_easyline_endpt(entity *e, point3d *p)
{
    if (e == NULL)
        return -1;
    *p = e->end;
    return 0;
}

/* UUD.WO: an entity's colour. */
int WO(entity *e, colorex *c)
{
    if (e == NULL)
        return -1;
    e->colour = *c;
    return 0;
}

/* UUD.LN: adds a line type (a dash pattern and its length) and gives its index. */
int LN(drawing *d, int pattern, float length, int *index)
{
    (void)pattern;
    (void)length;
    if (d == NULL)
        return -1;
    *index = d->linetypes++;
    return 0;
}

/* UUD.YO: an entity's line type. */
int YO(entity *e, int linetype)
{
    if (e == NULL)
        return -1;
    e->linetype = linetype;
    return 0;
}

/* UUD.YM, UUD.BN and UUD.GM: the drawing's views, and a view's background colour. */
int YM(drawing *d, int *count)
{
    *count = d == NULL ? 0 : d->views.count;
    return d == NULL ? -1 : 0;
}

int BN(drawing *d, int index, view **result)
{
    *result = NULL;
    if (d == NULL || index < 0 || index >= d->views.count)
        return -1;
    *result = (view *)d->views.items[index];
    return 0;
}

int GM(view *v, color c)
{
    if (v == NULL)
        return -1;
    v->colour.c = c;
    return 0;
}

/* UUD.FM: the background colour of a view (or a block's colour). */
int FM(view *v, color *c)
{
    if (v == NULL)
        return -1;
    *c = v->colour.c;
    return 0;
}

/* UUD.ZM: adds a view to the drawing. UUD.EN: the active view. UUD.WL: the block a view shows,
   always the drawing's content here. UUD.YL: a view's extent, which the stand-in measures
   from the content instead of keeping it. */
int ZM(drawing *d, view **result)
{
    view *v;
    *result = NULL;
    if (d == NULL || (v = (view *)calloc(1, sizeof(view))) == NULL)
        return -1;
    v->type = VIEW_TYPE;
    v->colour.c.a = 255;
    if (add(&d->views, v) != 0) {
        free(v);
        return -1;
    }
    *result = v;
    return 0;
}

int EN(drawing *d, int index)
{
    if (d == NULL)
        return -1;
    d->active_view = index;
    return 0;
}

int WL(view *v, entity *block)
{
    return v == NULL || block == NULL ? -1 : 0;
}

int YL(view *v, const minmax *m)
{
    return v == NULL || m == NULL ? -1 : 0;
}

/* UUD.PF: a polyline's vertex list (the polyline itself). UUD.AQ appends a vertex and gives its
   index, UUD.ZP sets the vertex at an index, UUD.YP reads it. */
int PF(entity *e, entity **vertices)
{
    *vertices = e;
    return e == NULL ? -1 : 0;
}

int AQ(entity *e, int *index)
{
    if (e == NULL)
        return -1;
    if (e->vertex_count == e->vertex_capacity) {
        int capacity = e->vertex_capacity == 0 ? 16 : 2 * e->vertex_capacity;
        vertex *items = (vertex *)realloc(e->vertices, capacity * sizeof(vertex));
        if (items == NULL)
            return -1;
        e->vertices = items;
        e->vertex_capacity = capacity;
    }
    memset(&e->vertices[e->vertex_count], 0, sizeof(vertex));
    *index = e->vertex_count++;
    return 0;
}

int ZP(entity *e, int index, const vertex *v)
{
    if (e == NULL || index < 0 || index >= e->vertex_count)
        return -1;
    e->vertices[index] = *v;
    return 0;
}

int YP(entity *e, int index, vertex *v)
{
    if (e == NULL || index < 0 || index >= e->vertex_count)
        return -1;
    *v = e->vertices[index];
    return 0;
}

/* UUD.CQ: a vertex's flag (-1 hides the edge that starts at it, as between the pairs of a
   disjoint polyline). UUD.LC: the vertex count. */
int CQ(entity *e, int index, int flag)
{
    if (e == NULL || index < 0 || index >= e->vertex_count)
        return -1;
    e->vertices[index].flags = (unsigned int)flag;
    return 0;
}

int LC(entity *e, int *count)
{
    *count = e == NULL ? 0 : e->vertex_count;
    return e == NULL ? -1 : 0;
}

/* A polygon (POLYLINEEX) holds its paths in its content, each a vertex list of its own. UUD.SF
   selects the path of an index, made when it is new; UUD.RF counts the paths; UUD.QF gives the
   selected path's vertices. */
int SF(entity *e, int index)
{
    if (e == NULL || index < 0)
        return -1;
    while (e->content.count <= index) {
        entity *path = (entity *)calloc(1, sizeof(entity));
        if (path == NULL || add(&e->content, path) != 0) {
            free(path);
            return -1;
        }
    }
    e->path = index;
    return 0;
}

int RF(entity *e, int *count)
{
    *count = e == NULL ? 0 : e->content.count;
    return e == NULL ? -1 : 0;
}

int QF(entity *e, entity **vertices)
{
    *vertices = NULL;
    if (e == NULL || e->path >= e->content.count)
        return -1;
    *vertices = (entity *)e->content.items[e->path];
    return 0;
}

/* Text: a text entity holds its text blocks in its content. UUD.EH appends a block (index -1),
   UUD.DH gives the block of an index, UUD.KG sets a block's characters, UUD.YG its colour, and
   UUD.WE places the text. UUD.WN gives a font of the drawing. The other text settings (angles,
   alignment, sizes, font, spacing) are taken and not kept, as the stand-in draws no text. */
int EH(entity *e, int index, entity **block)
{
    entity *b;
    *block = NULL;
    (void)index;
    if (e == NULL || (b = (entity *)calloc(1, sizeof(entity))) == NULL)
        return -1;
    if (add(&e->content, b) != 0) {
        free(b);
        return -1;
    }
    *block = b;
    return 0;
}

/* A text starts with one block, so block 0 of a new text is made on first use. */
int DH(entity *e, int index, entity **block)
{
    *block = NULL;
    if (e == NULL || index < 0)
        return -1;
    while (e->content.count <= index)
        if (EH(e, -1, block) != 0)
            return -1;
    *block = (entity *)e->content.items[index];
    return 0;
}

int KG(entity *block, const char *text)
{
    if (block == NULL || text == NULL)
        return -1;
    memset(block->id, 0, sizeof(block->id));
    strncpy(block->id, text, sizeof(block->id) - 1);
    return 0;
}

int YG(entity *block, colorex c)
{
    if (block == NULL)
        return -1;
    block->colour = c;
    return 0;
}

int WE(entity *e, float x, float y, float z, int flag)
{
    (void)flag;
    if (e == NULL)
        return -1;
    e->start.x = e->end.x = x;
    e->start.y = e->end.y = y;
    e->start.z = e->end.z = z;
    return 0;
}

int WN(drawing *d, const char *typeface, int weight, int italic, int underline, entity **font)
{
    (void)weight; (void)italic; (void)underline;
    return FN(d, -2, typeface, font);
}

/* IGTextEntityGetTextObjectCount, IGTextEntityGetTextObject and IGTextObjectGetText: the blocks
   and characters as the object model reads them. */
int IGTextEntityGetTextObjectCount(entity *e, int *count)
{
    *count = e == NULL ? 0 : e->content.count;
    return e == NULL ? -1 : 0;
}

int IGTextEntityGetTextObject(entity *e, int index, entity **block)
{
    *block = NULL;
    if (e == NULL || index < 0 || index >= e->content.count)
        return -1;
    *block = (entity *)e->content.items[index];
    return 0;
}

int IGTextObjectGetText(entity *block, char *buffer, int size)
{
    return get_entity_id(block, buffer, size);
}

static int keep_nothing(entity *e)
{
    return e == NULL ? -1 : 0;
}

int MH(entity *e, float angle) { (void)angle; return keep_nothing(e); }
int IH(entity *e, int alignment) { (void)alignment; return keep_nothing(e); }
int QQ(entity *e, void *size) { (void)size; return keep_nothing(e); }
int SQ(entity *e, void *size) { (void)size; return keep_nothing(e); }
int YE(entity *e, float a, float b, float c, float d, int f) { (void)a; (void)b; (void)c; (void)d; (void)f; return keep_nothing(e); }
int MG(entity *block, entity *font) { (void)font; return keep_nothing(block); }
int UG(entity *block, float angle) { (void)angle; return keep_nothing(block); }
int QG(entity *block, float height) { (void)height; return keep_nothing(block); }
int OG(entity *block, float width) { (void)width; return keep_nothing(block); }
int WG(entity *block, float spacing) { (void)spacing; return keep_nothing(block); }

/* get_polyex_contours, put_polyex_contours and get_polyex_vertexcont: the same paths as the
   object model reads them. */
int get_polyex_contours(entity *e, int *count)
{
    return RF(e, count);
}

int put_polyex_contours(entity *e, int index)
{
    return SF(e, index);
}

int get_polyex_vertexcont(entity *e, entity **vertices)
{
    return QF(e, vertices);
}

/* get_polyline_vertexcont, get_vertexcont_count and get_vertexcont_value: the same vertex list
   as the object model reads it. */
int get_polyline_vertexcont(entity *e, entity **vertices)
{
    return PF(e, vertices);
}

int get_vertexcont_count(entity *e, int *count)
{
    *count = e == NULL ? 0 : e->vertex_count;
    return e == NULL ? -1 : 0;
}

int get_vertexcont_value(entity *e, int index, vertex *v)
{
    return YP(e, index, v);
}

static void extend(minmax *m, const point3d *p, int *first)
{
    if (*first) {
        m->xmin = m->xmax = p->x;
        m->ymin = m->ymax = p->y;
        m->zmin = m->zmax = p->z;
        *first = 0;
        return;
    }
    if (p->x < m->xmin) m->xmin = p->x;
    if (p->x > m->xmax) m->xmax = p->x;
    if (p->y < m->ymin) m->ymin = p->y;
    if (p->y > m->ymax) m->ymax = p->y;
    if (p->z < m->zmin) m->zmin = p->z;
    if (p->z > m->zmax) m->zmax = p->z;
}

/* UUD.XL: the extent of a block's lines. */
int XL(entity *block, minmax *m)
{
    int i, first = 1;
    if (block == NULL)
        return -1;
    memset(m, 0, sizeof(*m));
    for (i = 0; i < block->content.count; i++) {
        entity *e = (entity *)block->content.items[i];
        int k, j;
        if (e->type == ELLIPSE_TYPE) {
            point3d corner = e->start;
            corner.x -= e->radius_x;
            corner.y -= e->radius_y;
            extend(m, &corner, &first);
            corner.x += 2 * e->radius_x;
            corner.y += 2 * e->radius_y;
            extend(m, &corner, &first);
            continue;
        }
        if (e->type == POLYLINEEX_TYPE) {
            for (j = 0; j < e->content.count; j++) {
                entity *path = (entity *)e->content.items[j];
                for (k = 0; k < path->vertex_count; k++)
                    extend(m, &path->vertices[k].p, &first);
            }
            continue;
        }
        if (e->vertex_count > 0) {
            for (k = 0; k < e->vertex_count; k++)
                extend(m, &e->vertices[k].p, &first);
            continue;
        }
        extend(m, &e->start, &first);
        extend(m, &e->end, &first);
    }
    return 0;
}

/* The render request of ImageGear.Vector's GEE: size, colour space, bits per pixel (8 with a
   palette of 256 blue, green, red, reserved entries, else 24), the drawing and the buffer. */
typedef struct render_request {
    int width;
    int height;
    int colorspace;
    int bits;
    unsigned char palette[1024];
    drawing *d;
    unsigned char *buffer;
} render_request;

/* UUD.QO: the drawing's own palette; the stand-in keeps none, so the page's palette is used. */
void *QO(drawing *d)
{
    (void)d;
    return NULL;
}

static int nearest(const render_request *r, color c)
{
    int i, best = 0;
    long best_distance = -1;
    for (i = 0; i < 256; i++) {
        long db = (long)r->palette[4 * i] - c.b;
        long dg = (long)r->palette[4 * i + 1] - c.g;
        long dr = (long)r->palette[4 * i + 2] - c.r;
        long distance = dr * dr + dg * dg + db * db;
        if (best_distance < 0 || distance < best_distance) {
            best = i;
            best_distance = distance;
        }
    }
    return best;
}

static void plot(const render_request *r, int stride, int x, int y, color c, int index)
{
    unsigned char *p;
    if (x < 0 || y < 0 || x >= r->width || y >= r->height)
        return;
    p = r->buffer + (long)y * stride;
    if (r->bits == 8) {
        p[x] = (unsigned char)index;
    } else {
        p[3 * x] = c.r;
        p[3 * x + 1] = c.g;
        p[3 * x + 2] = c.b;
    }
}

/* Draws a line between two drawing points, the extent m fitted to the buffer. */
static void segment(const render_request *r, int stride, const minmax *m, const point3d *a, const point3d *b, color c)
{
    float x0 = (a->x - m->xmin) / (m->xmax - m->xmin) * (r->width - 1);
    float y0 = (m->ymax - a->y) / (m->ymax - m->ymin) * (r->height - 1);
    float x1 = (b->x - m->xmin) / (m->xmax - m->xmin) * (r->width - 1);
    float y1 = (m->ymax - b->y) / (m->ymax - m->ymin) * (r->height - 1);
    float dx = x1 - x0, dy = y1 - y0;
    int steps = (int)(fabsf(dx) > fabsf(dy) ? fabsf(dx) : fabsf(dy)) + 1;
    int index = r->bits == 8 ? nearest(r, c) : 0;
    int k;
    for (k = 0; k <= steps; k++)
        plot(r, stride, (int)(x0 + dx * k / steps + 0.5f), (int)(y0 + dy * k / steps + 0.5f), c, index);
}

/* UUD.PO: renders the drawing's content into the request's buffer, rows padded to 4 bytes. */
int PO(drawing *d, render_request *r)
{
    int stride, x, y, i;
    color background = {0, 0, 0, 255};
    minmax m;
    if (d == NULL || r == NULL || r->buffer == NULL)
        return -1;
    stride = r->bits == 8 ? (r->width + 3) & ~3 : (3 * r->width + 3) & ~3;
    if (d->views.count > 0)
        background = ((view *)d->views.items[0])->colour.c;
    for (y = 0; y < r->height; y++)
        for (x = 0; x < r->width; x++)
            plot(r, stride, x, y, background, r->bits == 8 ? nearest(r, background) : 0);
    if (d->root == NULL || XL(d->root, &m) != 0 || m.xmax <= m.xmin || m.ymax <= m.ymin)
        return 0;
    for (i = 0; i < d->root->content.count; i++) {
        entity *e = (entity *)d->root->content.items[i];
        int v, j;
        if (e->type == ELLIPSE_TYPE) {
            /* The outline as 64 chords. */
            point3d a = e->start, b = e->start;
            for (v = 0; v < 64; v++) {
                a.x = e->start.x + e->radius_x * cosf(v * 6.2831853f / 64);
                a.y = e->start.y + e->radius_y * sinf(v * 6.2831853f / 64);
                b.x = e->start.x + e->radius_x * cosf((v + 1) * 6.2831853f / 64);
                b.y = e->start.y + e->radius_y * sinf((v + 1) * 6.2831853f / 64);
                segment(r, stride, &m, &a, &b, e->colour.c);
            }
            continue;
        }
        if (e->type == POLYLINEEX_TYPE) {
            /* Each path is drawn closed, its hidden edges left out. */
            for (j = 0; j < e->content.count; j++) {
                entity *path = (entity *)e->content.items[j];
                for (v = 0; v < path->vertex_count; v++)
                    if (path->vertices[v].flags != (unsigned int)-1)
                        segment(r, stride, &m, &path->vertices[v].p, &path->vertices[(v + 1) % path->vertex_count].p, e->colour.c);
            }
            continue;
        }
        if (e->vertex_count == 0) {
            segment(r, stride, &m, &e->start, &e->end, e->colour.c);
            continue;
        }
        for (v = 1; v < e->vertex_count; v++)
            if (e->vertices[v - 1].flags != (unsigned int)-1)
                segment(r, stride, &m, &e->vertices[v - 1].p, &e->vertices[v].p, e->colour.c);
    }
    return 0;
}

/* UUD.TR, UR, WR and VR: the raster callbacks a format library calls for a raster entity: make
   its pixels for a size, copy size bytes into them, and release them (destroy, delete). */
int TR(entity *e, int width, int height)
{
    if (e == NULL || width <= 0 || height <= 0)
        return -1;
    free(e->raster);
    e->raster = (unsigned char *)calloc((size_t)width * height, 4);
    e->raster_width = width;
    e->raster_height = height;
    return e->raster == NULL ? -1 : 0;
}

int UR(entity *e, const unsigned char *data, int size)
{
    if (e == NULL || e->raster == NULL || data == NULL || size < 0
        || size > 4 * e->raster_width * e->raster_height)
        return -1;
    memcpy(e->raster, data, size);
    return 0;
}

int WR(entity *e)
{
    if (e == NULL)
        return -1;
    free(e->raster);
    e->raster = NULL;
    e->raster_width = e->raster_height = 0;
    return 0;
}

int VR(entity *e)
{
    return WR(e);
}
