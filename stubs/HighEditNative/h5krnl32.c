/*
 * Stand-in for the native HighEdit editor kernel (h5krnl32.dll, window class HEKRNL_05_32) and
 * for the few Win32 calls GalraNo.HighEdit makes on its window (kernel32 GetModuleHandle,
 * user32 SendMessage and ShowWindow). The real editor can't be had here; this plain stand-in
 * lets the code run on Linux: each window keeps one document in memory (held as RTF text),
 * loads and saves it as RTF or as a .HEK file (a "HEKSTUB1" line, then the RTF), and
 * paginates it by counting its \page breaks. Mono maps the DLL names to this library through
 * the <dllmap> entries in GalraNo.HighEdit.dll.config.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/HighEditNative/libh5krnl32.so stubs/HighEditNative/h5krnl32.c
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_USER 0x0400
#define HE_LOADDATA (WM_USER + 132)
#define HE_SAVEDATA (WM_USER + 191)
#define HE_LOADRTF (WM_USER + 263)
#define HE_SAVERTF (WM_USER + 265)
#define HE_PAGINATE (WM_USER + 279)
#define SW_HIDE 0

static const char HEK_MAGIC[] = "HEKSTUB1\n";

typedef struct {
    intptr_t hwnd;
    char *text;
    size_t length;
    int pages;
    int visible;
} editor_t;

static editor_t editors[64];
static int registered;

static editor_t *find_editor(intptr_t hwnd)
{
    editor_t *free_slot = NULL;
    for (int i = 0; i < 64; i++) {
        if (editors[i].hwnd == hwnd)
            return &editors[i];
        if (!editors[i].hwnd && !free_slot)
            free_slot = &editors[i];
    }
    if (free_slot)
        free_slot->hwnd = hwnd;
    return free_slot;
}

static char *read_file(const char *path, size_t *length)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *data = malloc(size + 1);
    if (data && fread(data, 1, size, f) == (size_t)size) {
        data[size] = 0;
        *length = size;
    } else {
        free(data);
        data = NULL;
    }
    fclose(f);
    return data;
}

static int set_text(editor_t *e, const char *text, size_t length)
{
    if (length < 5 || strncmp(text, "{\\rtf", 5) != 0)
        return 0;
    free(e->text);
    e->text = malloc(length + 1);
    memcpy(e->text, text, length);
    e->text[length] = 0;
    e->length = length;
    e->pages = 0;
    return 1;
}

static int load(editor_t *e, const char *path, int hek)
{
    size_t length;
    char *data = read_file(path, &length);
    if (!data)
        return 0;
    size_t skip = hek ? strlen(HEK_MAGIC) : 0;
    int ok = (!hek || (length >= skip && memcmp(data, HEK_MAGIC, skip) == 0))
        && set_text(e, data + skip, length - skip);
    free(data);
    return ok;
}

static int save(editor_t *e, const char *path, int hek)
{
    if (!e->text)
        return 0;
    FILE *f = fopen(path, "wb");
    if (!f)
        return 0;
    int ok = (!hek || fputs(HEK_MAGIC, f) >= 0) && fwrite(e->text, 1, e->length, f) == e->length;
    return fclose(f) == 0 && ok;
}

static int paginate(editor_t *e)
{
    if (!e->text)
        return 0;
    int pages = 1;
    for (const char *p = e->text; (p = strstr(p, "\\page")) != NULL; p += 5)
        if (p[5] < 'a' || p[5] > 'z')
            pages++;
    return e->pages = pages;
}

int HighEditInit(intptr_t instance)
{
    registered = instance != 0;
    return registered;
}

intptr_t GetModuleHandle(const void *module_name)
{
    /* Only the executable's own handle is asked for; any non-zero value serves as one. */
    return module_name ? 0 : 0x400000;
}

intptr_t SendMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    editor_t *e = registered ? find_editor(hwnd) : NULL;
    if (!e)
        return 0;
    switch (msg) {
    case HE_LOADDATA: return load(e, (const char *)lparam, 1);
    case HE_SAVEDATA: return save(e, (const char *)lparam, 1);
    case HE_LOADRTF: return load(e, (const char *)lparam, 0);
    case HE_SAVERTF: return save(e, (const char *)lparam, 0);
    case HE_PAGINATE: return paginate(e);
    }
    return 0;
}

int ShowWindow(intptr_t hwnd, int cmd_show)
{
    editor_t *e = find_editor(hwnd);
    if (!e)
        return 0;
    int was_visible = e->visible;
    e->visible = cmd_show != SW_HIDE;
    return was_visible;
}
