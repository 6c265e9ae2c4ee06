/*
 * Stand-in for the U3D library igu3d21nu.dll that ImageGear.Vector (103) imports through U3DNative
 * for its U3D format. The library (a 3D scene engine) can't be had here. This stand-in detects a
 * U3D file by its file header block ("U3D\0"), and writes a drawing as a U3D file that holds only
 * that header block: no scene is written, and the geometry of a U3D file is not read, so loading
 * fails with an error the caller reads through U3D_get_error. The texture callbacks it is handed
 * are kept but never called, as no textures are met. The licence information it is handed is
 * refused, as no key is made. ImageGear.Vector.dll.config maps the DLL name to this library.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/U3DNative/libigu3d.so stubs/U3DNative/u3d.c
 */
#include <stdlib.h>
#include <string.h>

typedef struct u3d_buffer {
    unsigned char *data;
    int size;
} u3d_buffer;

/* The file header block: block type, data size, metadata size, then the data below. */
#define U3D_BLOCK_FILE_HEADER 0x00443355u
#define U3D_HEADER_DATA_SIZE 24
#define U3D_HEADER_FILE_SIZE (12 + U3D_HEADER_DATA_SIZE)

static char last_error[256];
static int error_count;
static void *texture_procs[4];

static int fail(const char *message)
{
    strncpy(last_error, message, sizeof(last_error) - 1);
    error_count++;
    return -1;
}

void U3D_init(void)
{
}

void U3D_deinit(void)
{
}

void U3D_register_setbufsize_proc(void *proc) { texture_procs[0] = proc; }
void U3D_register_addtexdata_proc(void *proc) { texture_procs[1] = proc; }
void U3D_register_parsetex_proc(void *proc) { texture_procs[2] = proc; }
void U3D_register_encodetex_proc(void *proc) { texture_procs[3] = proc; }

int U3D_set_license_info(const char *info)
{
    (void)info;
    return -1;
}

int U3D_get_error_count(void)
{
    return error_count;
}

int U3D_get_error(int index, int *type, char *buffer, int size)
{
    if (index < 0 || index >= error_count || buffer == NULL || size <= 0)
        return -1;
    *type = -1;
    strncpy(buffer, last_error, size - 1);
    buffer[size - 1] = 0;
    return 0;
}

static unsigned int read_u32(const unsigned char *p)
{
    return p[0] | (p[1] << 8) | (p[2] << 16) | ((unsigned int)p[3] << 24);
}

int U3D_detect(void *file, const unsigned char *buf, unsigned int size)
{
    (void)file;
    return buf != NULL && size >= 4 && read_u32(buf) == U3D_BLOCK_FILE_HEADER;
}

int U3D_read_memory_dotnet(const unsigned char *data, int length, int options, int mode, float quality,
                           void *model)
{
    (void)options; (void)mode; (void)quality; (void)model;
    if (!U3D_detect(NULL, data, length > 0 ? (unsigned int)length : 0))
        return fail("not a U3D file");
    return fail("the U3D scene is not decoded by this stand-in");
}

static void put_u32(unsigned char *p, unsigned int v)
{
    p[0] = v & 0xff; p[1] = (v >> 8) & 0xff; p[2] = (v >> 16) & 0xff; p[3] = (v >> 24) & 0xff;
}

/* Writes the file header block alone: version 0.0, base profile, UTF-8 (106) names. */
int U3D_write_dotnet(void *drawing, int options, u3d_buffer **out, int *size)
{
    u3d_buffer *b;
    unsigned char *p;
    (void)options;
    *out = NULL;
    *size = 0;
    if (drawing == NULL)
        return fail("no drawing to write");
    b = (u3d_buffer *)calloc(1, sizeof(u3d_buffer));
    p = (unsigned char *)calloc(1, U3D_HEADER_FILE_SIZE);
    if (b == NULL || p == NULL) {
        free(b);
        free(p);
        return fail("out of memory");
    }
    put_u32(p, U3D_BLOCK_FILE_HEADER);
    put_u32(p + 4, U3D_HEADER_DATA_SIZE);
    put_u32(p + 8, 0);
    /* p + 12: major and minor version 0, p + 16: profile 0 */
    put_u32(p + 20, U3D_HEADER_FILE_SIZE);  /* declaration size */
    put_u32(p + 24, U3D_HEADER_FILE_SIZE);  /* file size, low word; p + 28 high word 0 */
    put_u32(p + 32, 106);
    b->data = p;
    b->size = U3D_HEADER_FILE_SIZE;
    *out = b;
    *size = b->size;
    return 0;
}

void U3DBUF_copyto(u3d_buffer *b, unsigned char *data, int size)
{
    if (b != NULL && data != NULL)
        memcpy(data, b->data, size < b->size ? size : b->size);
}

void U3DBUF_destroy(u3d_buffer *b)
{
    if (b != NULL) {
        free(b->data);
        free(b);
    }
}
