/*
 * Stand-in for the DWF library igdwf21nu.dll that ImageGear.Vector (103) imports through DwfNative
 * for its DWF format (DwfFormat in A/DwfFormat.cs). The library (a DWF package engine) can't be had
 * here. This stand-in detects a DWF by the "(DWF V" mark that opens the file; it reads no page
 * content and writes none: counting, reading and writing pages record an error that the caller
 * reads through DWFGetError. ImageGear.Vector.dll.config maps the DLL name to this library.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/DwfNative/libigdwf.so stubs/DwfNative/dwf.c
 */
#include <stdlib.h>
#include <string.h>

#define MAX_ERRORS 16

static char errors[MAX_ERRORS][128];
static int error_count;

static void fail(const char *message)
{
    if (error_count < MAX_ERRORS) {
        strncpy(errors[error_count], message, sizeof(errors[0]) - 1);
        errors[error_count][sizeof(errors[0]) - 1] = 0;
        error_count++;
    }
}

int DWFDetect(const unsigned char *buffer, int size)
{
    return size >= 6 && memcmp(buffer, "(DWF V", 6) == 0;
}

/* The reader keeps only whether the data is a DWF. */
void *DWFCreateReader(const unsigned char *buffer, int size, int dpi)
{
    int *reader = (int *)malloc(sizeof(int));
    if (reader != NULL)
        *reader = DWFDetect(buffer, size);
    return reader;
}

void DWFDestroyReader(void *reader)
{
    free(reader);
}

int DWFGetPageCount(void *reader)
{
    fail(reader != NULL && *(int *)reader ? "DWF page content is not read by this stand-in" : "not a DWF file");
    return 0;
}

void DWFGetPageType(void *reader, int index, int *type, int *size)
{
    *type = 1;
    *size = 0;
    DWFGetPageCount(reader);
}

void DWFReadRasterPage(void *reader, int index, unsigned char *buffer, int size)
{
    DWFGetPageCount(reader);
}

void DWFReadVectorPage(void *reader, int index, void **data, int *width, int *height)
{
    *data = NULL;
    *width = *height = 0;
    DWFGetPageCount(reader);
}

void *DWFCreateWriter(void *data, int width, int height, int dpi, const unsigned char *buffer, int size)
{
    return malloc(1);
}

void *DWFDestroyWriter(void *writer)
{
    free(writer);
    return NULL;
}

int DWFWriteContent(void *writer)
{
    fail("DWF writing is not done by this stand-in");
    return 0;
}

void DWFFlushInternalBuffer(void *writer, unsigned char *buffer, int start, int size)
{
}

int DWFGetErrorCount(void)
{
    return error_count;
}

int DWFGetError(int index, int *code, char *message, int size)
{
    if (index < 0 || index >= error_count || size <= 0)
        return -1;
    *code = 1;
    strncpy(message, errors[index], size - 1);
    message[size - 1] = 0;
    return 0;
}

void DWFClearErrors(void)
{
    error_count = 0;
}
