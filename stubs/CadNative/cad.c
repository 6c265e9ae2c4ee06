/*
 * Stand-in for the CAD library igcad21nu.dll that ImageGear.Vector (103) imports through OZD for
 * its DWG and DXF formats. The library (a CAD file engine) can't be had here. This stand-in
 * detects DWG by its "AC10" version mark and DXF by its opening SECTION; it reads the LINE
 * entities of an ASCII DXF, with their colours, into a drawing of the vector kernel stand-in
 * (stubs/VectorKernelNative, which it links), and writes a drawing's lines back as an ASCII DXF. DWG content is not read.
 * The licence information it is handed is refused, as no key is made. Reading a file of another
 * kind, or a DXF without lines, fails with an error the caller reads through CAD_get_error.
 * ImageGear.Vector.dll.config maps the DLL name to this library.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/CadNative/libigcad.so stubs/CadNative/cad.c
 *        -Lstubs/VectorKernelNative -ligvectkernel -Wl,-rpath,'$ORIGIN'
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

typedef struct point3d { float x, y, z; } point3d;
typedef struct color { unsigned char r, g, b, a; } color;
typedef struct colorex { color c; int flags; } colorex;
typedef struct minmax { float xmin, xmax, ymin, ymax, zmin, zmax; } minmax;

/* The render request of ImageGear.Vector's GEE: page size, colour space, palette, drawing. */
typedef struct page_data {
    int width;
    int height;
    int colorspace;
    int bits;
    unsigned char palette[1024];
    void *drawing;
    void *buffer;
} page_data;

typedef struct cad_buffer {
    char *data;
    int size;
} cad_buffer;

/* The vector kernel stand-in's entry points used here. */
extern int D(void **handle);
extern int F(void *d);
extern int DO(void *d, void **root);
extern int GF(void *block, void **content);
extern int CF(void *content, void *e);
extern int FN(void *d, int type, const char *name, void **result);
extern int EQ(void *e, point3d *p);
extern int GQ(void *e, point3d *p);
extern int WO(void *e, colorex *c);
extern int VO(void *d);
extern int XL(void *block, minmax *m);
extern int get_entitycont_count(void *content, int *count);
extern int get_entitycont_entity(void *content, int index, void **result);
extern int get_entity_type(void *e, int *type);
extern int get_easyline_startpt(void *e, point3d *p);
extern int get_easyline_endpt(void *e, point3d *p);

#define EASYLINE 2

static char last_error[256];
static int error_count;

static int fail(const char *message)
{
    strncpy(last_error, message, sizeof(last_error) - 1);
    error_count++;
    return -1;
}

void CAD_init(void)
{
}

/* The raster callbacks of the kernel; the DXF lines read here make no rasters. */
void CAD_set_raster_CB(void *create, void *fill, void *destroy, void *remove)
{
    (void)create; (void)fill; (void)destroy; (void)remove;
}

int CAD_set_license_info(const char *info)
{
    (void)info;
    return -1;
}

int CAD_get_error_count(void)
{
    return error_count;
}

int CAD_get_error(int index, int *code, char *buffer, int size)
{
    if (index < 0 || index >= error_count || buffer == NULL || size <= 0)
        return -1;
    *code = -1;
    strncpy(buffer, last_error, size - 1);
    buffer[size - 1] = 0;
    return 0;
}

int DWG_detect(void *stream, const unsigned char *buf, unsigned int size)
{
    (void)stream;
    return size >= 4 && memcmp(buf, "AC10", 4) == 0;
}

/* A DXF group: a code line, then a value line. Returns 0 at the end of the data. */
static int next_group(const char **pos, const char *end, int *code, char *value, int value_size)
{
    const char *p = *pos;
    int n = 0;
    while (p < end && isspace((unsigned char)*p))
        p++;
    if (p >= end)
        return 0;
    *code = (int)strtol(p, NULL, 10);
    while (p < end && *p != '\n')
        p++;
    if (p < end)
        p++;
    while (p < end && (*p == ' ' || *p == '\t'))
        p++;
    while (p < end && *p != '\n' && *p != '\r') {
        if (n < value_size - 1)
            value[n++] = *p;
        p++;
    }
    while (n > 0 && isspace((unsigned char)value[n - 1]))
        n--;
    value[n] = 0;
    *pos = p;
    return 1;
}

int DXF_detect(void *stream, const unsigned char *buf, unsigned int size)
{
    const char *pos = (const char *)buf;
    int code;
    char value[64];
    (void)stream;
    return next_group(&pos, (const char *)buf + size, &code, value, sizeof(value))
        && code == 0 && strcmp(value, "SECTION") == 0;
}

/* The first colours of the DXF colour index (group 62, negative for a layer that is off): red,
   yellow, green, cyan, blue, magenta, white. BYBLOCK (0), any other number, BYLAYER (256) or none
   draws in the default, 7. */
static const unsigned char index_colours[8][3] = {
    {255, 255, 255}, {255, 0, 0}, {255, 255, 0}, {0, 255, 0}, {0, 255, 255}, {0, 0, 255}, {255, 0, 255}, {255, 255, 255}
};

static void add_line(void *d, void *content, point3d *start, point3d *end, int colour)
{
    void *line = NULL;
    colorex c = {{0, 0, 0, 255}, 0};
    const unsigned char *rgb = index_colours[colour <= 7 ? colour : 7];
    c.c.r = rgb[0]; c.c.g = rgb[1]; c.c.b = rgb[2];
    FN(d, EASYLINE, "", &line);
    EQ(line, start);
    GQ(line, end);
    WO(line, &c);
    CF(content, line);
}

int CAD_read_memory_dotnet(const unsigned char *data, int length, int width, const char *password,
                           int read_options, int read_opt, const char *background, page_data *out)
{
    const char *pos = (const char *)data, *end = (const char *)data + length;
    int code, in_line = 0, lines = 0, colour = 7;
    char value[256];
    point3d start = {0, 0, 0}, stop = {0, 0, 0};
    void *d = NULL, *root = NULL, *content = NULL;
    minmax m;
    (void)password; (void)read_options; (void)read_opt; (void)background;

    if (!DXF_detect(NULL, data, (unsigned int)length))
        return fail("not an ASCII DXF file");
    if (D(&d) != 0 || DO(d, &root) != 0 || GF(root, &content) != 0)
        return fail("no drawing could be made");
    while (next_group(&pos, end, &code, value, sizeof(value))) {
        if (code == 0) {
            if (in_line) {
                add_line(d, content, &start, &stop, colour);
                lines++;
            }
            in_line = strcmp(value, "LINE") == 0;
            memset(&start, 0, sizeof(start));
            memset(&stop, 0, sizeof(stop));
            colour = 7;
        } else if (in_line) {
            float v = (float)atof(value);
            switch (code) {
            case 10: start.x = v; break;
            case 20: start.y = v; break;
            case 30: start.z = v; break;
            case 11: stop.x = v; break;
            case 21: stop.y = v; break;
            case 31: stop.z = v; break;
            case 62: colour = abs((int)v); break;
            }
        }
    }
    if (lines == 0) {
        F(d);
        return fail("the DXF file holds no lines");
    }
    VO(d);
    XL(root, &m);
    out->width = width > 0 ? width : 512;
    out->height = m.xmax > m.xmin ? (int)(out->width * (m.ymax - m.ymin) / (m.xmax - m.xmin) + 0.5f) : out->width;
    if (out->height <= 0)
        out->height = 1;
    out->colorspace = 1; /* RGB */
    out->drawing = d;
    return 0;
}

int CAD_read_dotnet(const char *file, int width, const char *password, int read_options, int read_opt,
                    const char *background, page_data *out)
{
    FILE *f = fopen(file, "rb");
    long size;
    unsigned char *data;
    int result;
    if (f == NULL)
        return fail("the file cannot be opened");
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    fseek(f, 0, SEEK_SET);
    data = (unsigned char *)malloc(size > 0 ? size : 1);
    if (data == NULL || fread(data, 1, size, f) != (size_t)size) {
        fclose(f);
        free(data);
        return fail("the file cannot be read");
    }
    fclose(f);
    result = CAD_read_memory_dotnet(data, (int)size, width, password, read_options, read_opt, background, out);
    free(data);
    return result;
}

static void append(cad_buffer *b, const char *text)
{
    int n = (int)strlen(text);
    char *data = (char *)realloc(b->data, b->size + n);
    if (data == NULL)
        return;
    memcpy(data + b->size, text, n);
    b->data = data;
    b->size += n;
}

/* Writes the lines of the drawing's content as an ASCII DXF (write option 1); DWG is not written. */
int CAD_write_dotnet(void *d, cad_buffer **out, int *size, const char *format, int options)
{
    void *root = NULL, *content = NULL;
    int count = 0, i;
    char text[256];
    cad_buffer *b;
    (void)format;
    *out = NULL;
    *size = 0;
    if (options != 1)
        return fail("DWG is not written");
    if (DO(d, &root) != 0 || GF(root, &content) != 0)
        return fail("the drawing has no content");
    b = (cad_buffer *)calloc(1, sizeof(cad_buffer));
    if (b == NULL)
        return fail("out of memory");
    append(b, "0\nSECTION\n2\nENTITIES\n");
    get_entitycont_count(content, &count);
    for (i = 0; i < count; i++) {
        void *e = NULL;
        int type = 0;
        point3d s, t;
        get_entitycont_entity(content, i, &e);
        get_entity_type(e, &type);
        if (type != EASYLINE)
            continue;
        get_easyline_startpt(e, &s);
        get_easyline_endpt(e, &t);
        snprintf(text, sizeof(text), "0\nLINE\n8\n0\n10\n%g\n20\n%g\n30\n%g\n11\n%g\n21\n%g\n31\n%g\n",
                 s.x, s.y, s.z, t.x, t.y, t.z);
        append(b, text);
    }
    append(b, "0\nENDSEC\n0\nEOF\n");
    *out = b;
    *size = b->size;
    return 0;
}

void CADBUF_copyto(cad_buffer *b, unsigned char *data)
{
    if (b != NULL && data != NULL)
        memcpy(data, b->data, b->size);
}

void CADBUF_destroy(cad_buffer *b)
{
    if (b != NULL) {
        free(b->data);
        free(b);
    }
}
