/*
 * Stand-in for the native barcode engine (Drarivan.BarcodeXpress7.Common.7.0.11.0.ssm) that
 * ImageGear.Barcode (062_A) embeds, extracts and loads through WorkerLoader. The real engine
 * can't be had here; this stand-in keeps each barcode's settings and hands the DataMatrix
 * encoding to Debian's libdmtx, drawing the symbol into the caller's 8-bit buffer.
 * ImageGear.Barcode.dll.config maps the engine's name to this library's soname, which matches
 * the copy WorkerLoader has already loaded.
 *
 * Build: gcc -shared -fPIC -O2 -Wl,-soname,libBarcodeNative.so -o stubs/BarcodeNative/libBarcodeNative.so stubs/BarcodeNative/barcode.c -ldmtx
 */
#include <stdlib.h>
#include <string.h>
#include <dmtx.h>

#define ERR_BAD_HANDLE 9001
#define ERR_TOO_LONG 9004
#define ERR_NO_SIZE 9005
#define ERR_AREA 9006

typedef struct
{
  int kind, mode, type, rows, cols, rowsCreated, colsCreated;
  int left, top, width, height;
  char *text;
} Barcode;

/* rows, columns and data codewords of the DataMatrix sizes */
static const int sizes[][3] = {
  {10, 10, 3}, {12, 12, 5}, {14, 14, 8}, {16, 16, 12}, {18, 18, 18}, {20, 20, 22},
  {22, 22, 30}, {24, 24, 36}, {26, 26, 44}, {32, 32, 62}, {36, 36, 86}, {40, 40, 114},
  {44, 44, 144}, {48, 48, 174}, {52, 52, 204}, {64, 64, 280}, {72, 72, 368}, {80, 80, 456},
  {88, 88, 576}, {96, 96, 696}, {104, 104, 816}, {120, 120, 1050}, {132, 132, 1304},
  {144, 144, 1558}, {8, 18, 5}, {8, 32, 10}, {12, 26, 16}, {12, 36, 22}, {16, 36, 32},
  {16, 48, 49}};

int WorkerCanDestroy(void) { return 1; }

int BarcodeCreate(Barcode **handle)
{
  *handle = calloc(1, sizeof(Barcode));
  (*handle)->rows = (*handle)->cols = -1;
  return 0;
}

int BarcodeDestroy(Barcode *b)
{
  if (!b) return ERR_BAD_HANDLE;
  free(b->text);
  free(b);
  return 0;
}

int BarcodeGetKind(Barcode *b, int *v) { if (!b) return ERR_BAD_HANDLE; *v = b->kind; return 0; }
int BarcodeSetKind(Barcode *b, int v) { if (!b) return ERR_BAD_HANDLE; b->kind = v; return 0; }
int BarcodeGetMode(Barcode *b, int *v) { if (!b) return ERR_BAD_HANDLE; *v = b->mode; return 0; }
int BarcodeSetMode(Barcode *b, int v) { if (!b) return ERR_BAD_HANDLE; b->mode = v; return 0; }
int BarcodeSetType(Barcode *b, int v) { if (!b) return ERR_BAD_HANDLE; b->type = v; return 0; }
int DataMatrixSetRows(Barcode *b, int v) { if (!b) return ERR_BAD_HANDLE; b->rows = v; return 0; }
int DataMatrixSetColumns(Barcode *b, int v) { if (!b) return ERR_BAD_HANDLE; b->cols = v; return 0; }
int DataMatrixGetRows(Barcode *b, int *v) { if (!b) return ERR_BAD_HANDLE; *v = b->rowsCreated; return 0; }
int DataMatrixGetColumns(Barcode *b, int *v) { if (!b) return ERR_BAD_HANDLE; *v = b->colsCreated; return 0; }

int BarcodeSetText(Barcode *b, const char *text)
{
  if (!b) return ERR_BAD_HANDLE;
  free(b->text);
  b->text = strdup(text ? text : "");
  return 0;
}

int BarcodeSetArea(Barcode *b, int left, int top, int width, int height)
{
  if (!b) return ERR_BAD_HANDLE;
  b->left = left; b->top = top; b->width = width; b->height = height;
  return 0;
}

/* Draws the symbol into an 8-bit buffer (0 dark, 255 light) of the given size. The encoding
   (codewords, error correction, module placement) is handed to Debian's libdmtx. */
int BarcodeWrite(Barcode *b, unsigned char *image, int imageWidth, int imageHeight, int stride)
{
  int i, n = sizeof(sizes) / sizeof(sizes[0]), len, sizeIdx = DmtxSymbolSquareAuto, rows, cols, module, r, c, v;
  DmtxEncode *enc;
  if (!b) return ERR_BAD_HANDLE;
  len = b->text ? (int)strlen(b->text) : 0;
  if (b->rows != -1 && b->cols != -1)
  {
    /* the table's order is libdmtx's size index */
    for (sizeIdx = -1, i = 0; i < n; i++)
      if (sizes[i][0] == b->rows && sizes[i][1] == b->cols) sizeIdx = i;
    if (sizeIdx == -1) return ERR_NO_SIZE;
  }
  enc = dmtxEncodeCreate();
  dmtxEncodeSetProp(enc, DmtxPropSizeRequest, sizeIdx);
  dmtxEncodeSetProp(enc, DmtxPropModuleSize, 1);
  dmtxEncodeSetProp(enc, DmtxPropMarginSize, 0);
  if (dmtxEncodeDataMatrix(enc, len, (unsigned char *)b->text) == DmtxFail)
  {
    dmtxEncodeDestroy(&enc);
    return ERR_TOO_LONG;
  }
  rows = dmtxGetSymbolAttribute(DmtxSymAttribSymbolRows, enc->region.sizeIdx);
  cols = dmtxGetSymbolAttribute(DmtxSymAttribSymbolCols, enc->region.sizeIdx);
  module = b->width / cols < b->height / rows ? b->width / cols : b->height / rows;
  if (module < 1 || b->left < 0 || b->top < 0 || b->left + cols * module > imageWidth || b->top + rows * module > imageHeight)
  {
    dmtxEncodeDestroy(&enc);
    return ERR_AREA;
  }
  for (r = 0; r < rows; r++)
    for (c = 0; c < cols; c++)
    {
      int x, y;
      /* libdmtx's image has its origin at the bottom left */
      dmtxImageGetPixelValue(enc->image, c, rows - 1 - r, 0, &v);
      for (y = 0; y < module; y++)
        for (x = 0; x < module; x++)
          image[(b->top + r * module + y) * stride + b->left + c * module + x] = v < 128 ? 0 : 255;
    }
  dmtxEncodeDestroy(&enc);
  b->rowsCreated = rows;
  b->colsCreated = cols;
  return 0;
}
