/*
 * Stand-in for the JPEG 2000 codec igjpeg2k21nu.dll that ImageGear.Formats.JPEG2K (112) imports
 * through Jpeg2kNativeMethods. The codec can't be had here. This stand-in keeps the managed
 * callbacks init_j2k8 hands it and serves exported_malloc; the page calls answer "not done"
 * (the managed side passes them a PageState holding object references, which the runtime does
 * not marshal, so under Mono a page read or write stops before it gets here).
 * ImageGear.Formats.JPEG2K.dll.config maps the DLL name to this library.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/Jpeg2kNative/libigjpeg2k.so stubs/Jpeg2kNative/jpeg2k.c
 */
#include <stdlib.h>

#define CALLBACK_COUNT 35
#define NOT_DONE 28

typedef void (*callback)(void);

static callback callbacks[CALLBACK_COUNT];

void init_j2k8(callback c0, callback c1, callback c2, callback c3, callback c4, callback c5, callback c6,
               callback c7, callback c8, callback c9, callback c10, callback c11, callback c12, callback c13,
               callback c14, callback c15, callback c16, callback c17, callback c18, callback c19, callback c20,
               callback c21, callback c22, callback c23, callback c24, callback c25, callback c26, callback c27,
               callback c28, callback c29, callback c30, callback c31, callback c32, callback c33, callback c34)
{
  callback all[CALLBACK_COUNT] = {c0, c1, c2, c3, c4, c5, c6, c7, c8, c9, c10, c11, c12, c13, c14, c15, c16,
                                  c17, c18, c19, c20, c21, c22, c23, c24, c25, c26, c27, c28, c29, c30, c31,
                                  c32, c33, c34};
  for (int i = 0; i < CALLBACK_COUNT; i++)
    callbacks[i] = all[i];
}

void *exported_malloc(int size) { return malloc(size); }

int ig_net_jp2_read(void *state, void *options, double *values, int page) { return NOT_DONE; }
int ig_net_jp2_write(void *state, void *options, double *values) { return NOT_DONE; }
int get_ig_jp2_net_header(void *state, void *options, double *values, void **header) { *header = 0; return NOT_DONE; }
int ig_net_jp2_update_page_metadata(void *state, void *metadata, void *options, int page) { return NOT_DONE; }
int ig_net_jpx_read(void *state, void *options, double *values, int page) { return NOT_DONE; }
int ig_net_jpx_write(void *state, int compression, void *options, double *values, int page, int count) { return NOT_DONE; }
int get_ig_jpx_net_header(void *state, void *options, double *values, void **header) { *header = 0; return NOT_DONE; }
int ig_net_jpx_update_page_metadata(void *state, void *metadata, void *options, int page) { return NOT_DONE; }
int ig_net_jpx_count_pages(void *state, void *options) { return 0; }
