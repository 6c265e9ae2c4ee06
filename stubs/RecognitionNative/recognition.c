/*
 * Stand-in for the native OCR engine of the recognition component (104_ImageGear):
 * kernelapi.dll and RecAPIPlus.dll, which can't be had. It is a plain engine that lets the
 * component's code run, and hands the recognition itself to Debian's Tesseract (libtesseract):
 * settings collections (languages, output and preprocessing settings kept as set, named integer
 * settings, defaults, settings files of this engine's own, the progress callback), images loaded
 * from memory or written row by row (kept as 8-bit grey) and read back row by row, recognition
 * of a page or of its zones into letters (boxes, codes, confidences, a space letter between
 * words), zones located as Tesseract's text blocks, recognition statistics and the direct text
 * output of recognised pages; and, for RecAPIPlus, documents of recognised pages (kept in a data
 * file of this engine's own) written out in its one output format, plain text. It exports only
 * the functions the component calls on those paths. The engine's licence is never accepted
 * (kRecSetLicense always refuses: no key is made); the engine recognises only after kRecInit or
 * RecInitPlus. The image work of preprocessing (deskew, despeckle, rotation, ...), spelling,
 * dictionaries, code-page conversion, zone files and formatted (laid out) output are not done
 * here.
 *
 * Built by .ci/run (needs libtesseract-dev and tesseract-ocr-eng):
 *   gcc -shared -fPIC -O2 -o stubs/RecognitionNative/libRecognitionNative.so stubs/RecognitionNative/recognition.c -ltesseract
 * Mono maps both DLL names to it (104_ImageGear/ImageGear.Recognition.dll.config).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <tesseract/capi.h>

/* result codes, as ImGearRecErrorCodes numbers them; the errors past them have no name there */
#define REC_OK 0
#define FILE_NOMORE_WARN 3
#define NO_TXT_WARN 5
#define SPL_NOMORE_WARN 7
#define API_INIT_ERR 9
#define ERR_HANDLE 101
#define ERR_FILE 102
#define ERR_MEMORY 103
#define ERR_LICENSE 104
#define ERR_OCR 105
#define ERR_ABORTED 106

/* the languages array has as many flags as ImGearRecLanguage has values (NO, -1, to USA, 123);
   the flag of a language is at its value */
#define LANG_COUNT 125
#define LANG_ENG 23
#define MODULE_COUNT 16
#define MAX_SETTINGS 64
#define MAX_NAMED 64
#define MAX_ZONES 64

typedef int (*progress_cb)(int *monitor, void *context);

/* the integer settings with calls of their own */
enum
{
  IMG_DESKEW, IMG_DESPECKLE, IMG_INVERT, IMG_ROTATION, IMG_CONVERSION, IMG_BINARIZATION,
  IMG_BRIGHTNESS, IMG_THRESHOLD, IMG_RESOLUTION, IMG_SLOPE, MOR_FAXED, SPELL, SPELL_CORRECTION,
  SPELL_LANGUAGE, DECOMPOSITION, DEFAULT_FILLING, DEFAULT_FILTER, SINGLE_COLUMN, NONGRIDDED,
  TRADEOFF, INT_COUNT
};

/* the string settings, in the system code page and in UTF-16 */
enum { TRAINING_FILE, CODE_PAGE, VERTICAL_DICTIONARIES, STRING_COUNT };
enum { FILTER_PLUS, LANGUAGES_PLUS, WIDE_STRING_COUNT };

/* what a settings collection holds, and what its settings file keeps */
typedef struct
{
  int languages[LANG_COUNT];
  int dtxtFormat;
  int outputLevel;
  char outputFormat[64];
  int conversion, binarization, scaling;
  int values[MAX_NAMED];
  int ints[INT_COUNT];
  char strings[STRING_COUNT][256];
  uint16_t wideStrings[WIDE_STRING_COUNT][256];
  uint16_t missingSymbol, rejectionSymbol;
} Options;

typedef struct
{
  int used;
  Options o;
  progress_cb progress;
  void *progressContext;
  int statistics[9]; /* characters, words, rejected, -, recognition ms, read ms, -, preprocessing ms, decomposition ms */
  /* the image being written row by row */
  unsigned char *rows;
  int rowWidth, rowHeight, rowBits, rowStride, rowsWritten, rowXRes, rowYRes;
  /* the image being read row by row */
  const struct Image *readImage;
  int rowsRead;
} Settings;

#pragma pack(push, 2)
typedef struct { uint32_t x, y; } Pair;
typedef struct
{
  Pair size, resolution;
  uint32_t bytesPerLine;
  uint16_t bitsPerPixel;
  int32_t origin;
} ImageInfo;
#pragma pack(pop)

#pragma pack(push, 2)
typedef struct
{
  int32_t left, top, right, bottom; /* inclusive */
  int32_t type;
  uint32_t reserved, checking;
  int32_t fillingMethod, recognitionModule, filter;
  void *checkWord;
  char userDictionarySection[16];
} Zone;
#pragma pack(pop)

#pragma pack(push, 1)
typedef struct
{
  uint16_t left, top, width, height;
  float lineThickness;
  uint16_t capitalHeight, baseline, zoneIndex;
  uint16_t code;
  uint8_t confidence, minOrMax, alternativesCount;
  uint32_t suggestionIndex;
  union { uint32_t dword; struct { uint16_t spacesCount; uint8_t spaceType; } space; } indexes;
  int32_t fontAttribute;
  uint16_t fontSize;
  uint32_t colorIndex;
  uint16_t customData;
  uint8_t printInverse, reserved;
  uint16_t makeupInfo;
  uint8_t underlineDotWeight, underlineSpaceWeight;
  int16_t language, altLang;
} Letter;
#pragma pack(pop)

typedef struct Image
{
  int width, height, bits, xres, yres;
  unsigned char *grey; /* width * height, 0 black to 255 white */
  Letter *letters;
  int letterCount;
  Zone zones[MAX_ZONES]; /* the zones set on the page */
  int zoneCount;
  Zone ocrZones[MAX_ZONES]; /* the zones the engine found or read */
  int ocrZoneCount;
  char *text; /* UTF-8, after recognition */
} Image;

typedef struct
{
  Image **pages;
  int count, capacity;
} Document;

static int initialized;
static Settings settings[MAX_SETTINGS];
static char *names[MAX_NAMED];
static int nameCount;

/* the engine's defaults: English, plain text output */
static void set_defaults(Options *o)
{
  memset(o, 0, sizeof(Options));
  o->languages[LANG_ENG] = 1;
  strcpy(o->outputFormat, "Text");
  strcpy(o->strings[CODE_PAGE], "UTF-8");
  o->missingSymbol = '^';
  o->rejectionSymbol = '~';
}

static Settings *get_settings(int id)
{
  if (id < 0 || id >= MAX_SETTINGS)
    return NULL;
  if (!settings[id].used && id == 0)
  {
    settings[0].used = 1;
    set_defaults(&settings[0].o);
  }
  return settings[id].used ? &settings[id] : NULL;
}

int kRecInit(const char *company, const char *product)
{
  initialized = 1;
  return REC_OK;
}

int kRecQuit(void)
{
  initialized = 0;
  return REC_OK;
}

int kRecSetLicense(const char *licenseFile, const char *oemCode)
{
  return ERR_LICENSE;
}

static const char *error_text(int code)
{
  switch (code)
  {
  case REC_OK: return "No error.";
  case NO_TXT_WARN: return "There is no recognised text.";
  case SPL_NOMORE_WARN: return "No more spelling languages.";
  case API_INIT_ERR: return "The engine is not started.";
  case ERR_HANDLE: return "Invalid handle.";
  case ERR_FILE: return "The file cannot be written.";
  case ERR_MEMORY: return "Not enough memory.";
  case ERR_LICENSE: return "The licence is not valid.";
  case ERR_OCR: return "Recognition failed.";
  case ERR_ABORTED: return "Recognition was stopped.";
  default: return "Unknown error.";
  }
}

int kRecGetErrorUIText(int code, int settingsId, const char *language, char *text, int *length)
{
  const char *message = error_text(code);
  int needed = (int)strlen(message) + 1;
  if (text)
  {
    int size = *length < needed ? *length : needed;
    if (size > 0)
    {
      memcpy(text, message, size - 1);
      text[size - 1] = 0;
    }
  }
  *length = needed;
  return REC_OK;
}

int kRecCreateSettingsCollection(int from)
{
  for (int id = 1; id < MAX_SETTINGS; id++)
  {
    if (!settings[id].used)
    {
      Settings *source = get_settings(from < 0 ? 0 : from);
      memset(&settings[id], 0, sizeof(Settings));
      if (source)
        settings[id].o = source->o;
      else
        set_defaults(&settings[id].o);
      settings[id].used = 1;
      return id;
    }
  }
  return 0;
}

int kRecDeleteSettingsCollection(int id)
{
  if (id <= 0 || !get_settings(id))
    return ERR_HANDLE;
  free(settings[id].rows);
  memset(&settings[id], 0, sizeof(Settings));
  return REC_OK;
}

int kRecSettingGetHandle(void *parent, const char *name, intptr_t *setting, int *type)
{
  int i;
  for (i = 0; i < nameCount && strcmp(names[i], name) != 0; i++)
    ;
  if (i == nameCount)
  {
    if (nameCount == MAX_NAMED)
      return ERR_MEMORY;
    names[nameCount++] = strdup(name);
  }
  *setting = i + 1;
  *type = 0;
  return REC_OK;
}

int kRecSettingGetInt(int id, intptr_t setting, int *value)
{
  Settings *s = get_settings(id);
  if (!s || setting < 1 || setting > nameCount)
    return ERR_HANDLE;
  *value = s->o.values[setting - 1];
  return REC_OK;
}

int kRecSettingSetInt(int id, intptr_t setting, int value)
{
  Settings *s = get_settings(id);
  if (!s || setting < 1 || setting > nameCount)
    return ERR_HANDLE;
  s->o.values[setting - 1] = value;
  return REC_OK;
}

int kRecGetLanguages(int id, int *languages)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  memcpy(languages, s->o.languages, sizeof(s->o.languages));
  return REC_OK;
}

int kRecSetLanguages(int id, const int *languages)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  memcpy(s->o.languages, languages, sizeof(s->o.languages));
  return REC_OK;
}

/* no spelling dictionaries come with this engine */
int kRecGetFirstSpellLanguage(int *language)
{
  return SPL_NOMORE_WARN;
}

int kRecGetNextSpellLanguage(int *language)
{
  return SPL_NOMORE_WARN;
}

/* every module is the one library: a record (status, version) for each ImGearRecModule */
int kRecGetModulesInfo(int **modules, int *count)
{
  static int records[MODULE_COUNT * 2];
  for (int i = 0; i < MODULE_COUNT; i++)
  {
    records[2 * i] = REC_OK;
    records[2 * i + 1] = 5;
  }
  *modules = records;
  *count = MODULE_COUNT;
  return REC_OK;
}

int kRecGetDTXTFormat(int id, int *format)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  *format = s->o.dtxtFormat;
  return REC_OK;
}

int kRecSetDTXTFormat(int id, int format)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  s->o.dtxtFormat = format;
  return REC_OK;
}

#define INT_SETTING(getter, setter, slot) \
  int getter(int id, int *value) \
  { \
    Settings *s = get_settings(id); \
    if (!s) \
      return ERR_HANDLE; \
    *value = s->o.ints[slot]; \
    return REC_OK; \
  } \
  int setter(int id, int value) \
  { \
    Settings *s = get_settings(id); \
    if (!s) \
      return ERR_HANDLE; \
    s->o.ints[slot] = value; \
    return REC_OK; \
  }

INT_SETTING(kRecGetImgDeskew, kRecSetImgDeskew, IMG_DESKEW)
INT_SETTING(kRecGetImgDespeckleMode, kRecSetImgDespeckleMode, IMG_DESPECKLE)
INT_SETTING(kRecGetImgInvert, kRecSetImgInvert, IMG_INVERT)
INT_SETTING(kRecGetImgRotation, kRecSetImgRotation, IMG_ROTATION)
INT_SETTING(kRecGetImgConvMode, kRecSetImgConvMode, IMG_CONVERSION)
INT_SETTING(kRecGetImgBinarizationMode, kRecSetImgBinarizationMode, IMG_BINARIZATION)
INT_SETTING(kRecGetImgBrightness, kRecSetImgBrightness, IMG_BRIGHTNESS)
INT_SETTING(kRecGetImgThreshold, kRecSetImgThreshold, IMG_THRESHOLD)
INT_SETTING(kRecGetImgResolEnhancement, kRecSetImgResolEnhancement, IMG_RESOLUTION)
INT_SETTING(kRecGetImgSlope, kRecSetImgSlope, IMG_SLOPE)
INT_SETTING(kRecGetMorFaxed, kRecSetMorFaxed, MOR_FAXED)
INT_SETTING(kRecGetSpell, kRecSetSpell, SPELL)
INT_SETTING(kRecGetSpellCorrection, kRecSetSpellCorrection, SPELL_CORRECTION)
INT_SETTING(kRecGetSpellLanguage, kRecSetSpellLanguage, SPELL_LANGUAGE)
INT_SETTING(kRecGetDecompMethod, kRecSetDecompMethod, DECOMPOSITION)
INT_SETTING(kRecGetDefaultFillingMethod, kRecSetDefaultFillingMethod, DEFAULT_FILLING)
INT_SETTING(kRecGetDefaultFilter, kRecSetDefaultFilter, DEFAULT_FILTER)
INT_SETTING(kRecGetForceSingleColumn, kRecSetForceSingleColumn, SINGLE_COLUMN)
INT_SETTING(kRecGetNongriddedTableDetect, kRecSetNongriddedTableDetect, NONGRIDDED)
INT_SETTING(kRecGetRMTradeoff, kRecSetRMTradeoff, TRADEOFF)

static int get_string(int id, int slot, char *buffer, int size)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  if (size <= (int)strlen(s->o.strings[slot]))
    return ERR_MEMORY;
  strcpy(buffer, s->o.strings[slot]);
  return REC_OK;
}

static int set_string(int id, int slot, const char *value)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  if (strlen(value ? value : "") >= sizeof(s->o.strings[slot]))
    return ERR_MEMORY;
  strcpy(s->o.strings[slot], value ? value : "");
  return REC_OK;
}

static int wide_length(const uint16_t *text)
{
  int length = 0;
  while (text && text[length])
    length++;
  return length;
}

static int get_wide_string(int id, int slot, uint16_t *buffer, int size)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  int length = wide_length(s->o.wideStrings[slot]);
  if (size <= length)
    return ERR_MEMORY;
  memcpy(buffer, s->o.wideStrings[slot], (length + 1) * sizeof(uint16_t));
  return REC_OK;
}

static int set_wide_string(int id, int slot, const uint16_t *value)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  int length = wide_length(value);
  if (length >= 256)
    return ERR_MEMORY;
  if (length > 0)
    memcpy(s->o.wideStrings[slot], value, length * sizeof(uint16_t));
  s->o.wideStrings[slot][length] = 0;
  return REC_OK;
}

int kRecGetFilterPlus(int id, uint16_t *value, int size) { return get_wide_string(id, FILTER_PLUS, value, size); }
int kRecSetFilterPlus(int id, const uint16_t *value) { return set_wide_string(id, FILTER_PLUS, value); }
int kRecGetLanguagesPlus(int id, uint16_t *value, int size) { return get_wide_string(id, LANGUAGES_PLUS, value, size); }
int kRecSetLanguagesPlus(int id, const uint16_t *value) { return set_wide_string(id, LANGUAGES_PLUS, value); }
int kRecGetTrainingFileName(int id, char *value, int size) { return get_string(id, TRAINING_FILE, value, size); }
int kRecSetTrainingFileName(int id, const char *value) { return set_string(id, TRAINING_FILE, value); }
int kRecGetCodePage(int id, char *value, int size) { return get_string(id, CODE_PAGE, value, size); }
int kRecSetCodePage(int id, const char *value) { return set_string(id, CODE_PAGE, value); }

/* one vertical dictionary is kept: count is 1 when one is set */
int kRecGetVerticalDictionaries(int id, char *value, int size, int *count)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  *count = s->o.strings[VERTICAL_DICTIONARIES][0] ? 1 : 0;
  return get_string(id, VERTICAL_DICTIONARIES, value, size);
}

int kRecSetVerticalDictionaries(int id, const char *value, int count)
{
  return set_string(id, VERTICAL_DICTIONARIES, count > 0 ? value : "");
}

int kRecGetMissingSymbol(int id, uint16_t *symbol)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  *symbol = s->o.missingSymbol;
  return REC_OK;
}

int kRecSetMissingSymbol(int id, uint16_t symbol)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  s->o.missingSymbol = symbol;
  return REC_OK;
}

int kRecGetRejectionSymbol(int id, uint16_t *symbol)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  *symbol = s->o.rejectionSymbol;
  return REC_OK;
}

int kRecSetRejectionSymbol(int id, uint16_t symbol)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  s->o.rejectionSymbol = symbol;
  return REC_OK;
}

int kRecSetDefaults(int id)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  set_defaults(&s->o);
  return REC_OK;
}

/* a settings file holds the collection's options as this engine lays them out */
static const char settingsMagic[8] = "RECSET1";

int kRecSaveSettings(int id, const char *fileName)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  FILE *file = fopen(fileName, "wb");
  if (!file)
    return ERR_FILE;
  int ok = fwrite(settingsMagic, sizeof(settingsMagic), 1, file) == 1 && fwrite(&s->o, sizeof(Options), 1, file) == 1;
  ok = fclose(file) == 0 && ok;
  return ok ? REC_OK : ERR_FILE;
}

int kRecLoadSettings(int id, const char *fileName)
{
  char head[8];
  Options o;
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  FILE *file = fopen(fileName, "rb");
  if (!file)
    return ERR_FILE;
  int ok = fread(head, sizeof(head), 1, file) == 1 && memcmp(head, settingsMagic, sizeof(settingsMagic)) == 0
           && fread(&o, sizeof(Options), 1, file) == 1;
  fclose(file);
  if (!ok)
    return ERR_FILE;
  s->o = o;
  return REC_OK;
}

int kRecSetCBProgMon(int id, progress_cb callback, void *context)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  s->progress = callback;
  s->progressContext = context;
  return REC_OK;
}

int kRecSetImgConversion(int id, int conversion, int binarization, int scaling)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  s->o.conversion = conversion;
  s->o.binarization = binarization;
  s->o.scaling = scaling;
  return REC_OK;
}

/* the grey value of pixel x of a row of the given depth (1-bit: 1 is black) */
static unsigned char grey_of(const unsigned char *row, int x, int bits)
{
  switch (bits)
  {
  case 1: return (row[x >> 3] >> (7 - (x & 7))) & 1 ? 0 : 255;
  case 4: return (unsigned char)(((x & 1) ? row[x >> 1] & 0x0F : row[x >> 1] >> 4) * 17);
  case 8: return row[x];
  case 24: return (unsigned char)((row[3 * x] * 11 + row[3 * x + 1] * 59 + row[3 * x + 2] * 30) / 100);
  default: return 255;
  }
}

static Image *new_image(const unsigned char *bits, int width, int height, int depth, int stride, int xres, int yres)
{
  Image *image = calloc(1, sizeof(Image));
  if (!image)
    return NULL;
  image->grey = malloc((size_t)width * height);
  if (!image->grey)
  {
    free(image);
    return NULL;
  }
  image->width = width;
  image->height = height;
  image->bits = depth;
  image->xres = xres;
  image->yres = yres;
  for (int y = 0; y < height; y++)
    for (int x = 0; x < width; x++)
      image->grey[(size_t)y * width + x] = grey_of(bits + (size_t)y * stride, x, depth);
  return image;
}

static int row_bytes(int width, int bits)
{
  return (width * bits + 7) / 8;
}

int kRecLoadImgM(int id, const unsigned char *bitmap, const ImageInfo *info, Image **image)
{
  int depth = info->bitsPerPixel;
  if (!get_settings(id))
    return ERR_HANDLE;
  if (depth != 1 && depth != 4 && depth != 8 && depth != 24)
    return ERR_OCR;
  int stride = info->bytesPerLine ? (int)info->bytesPerLine : row_bytes(info->size.x, depth);
  *image = new_image(bitmap, info->size.x, info->size.y, depth, stride, info->resolution.x, info->resolution.y);
  return *image ? REC_OK : ERR_MEMORY;
}

/* a palette changes nothing: 8-bit images are read as grey levels */
int kRecSetImgPalette(Image *image, const unsigned char *palette)
{
  return image ? REC_OK : ERR_HANDLE;
}

int kRecStartWriteImg(int id, const ImageInfo *info)
{
  Settings *s = get_settings(id);
  int depth = info->bitsPerPixel;
  if (!s)
    return ERR_HANDLE;
  if (depth != 1 && depth != 4 && depth != 8 && depth != 24)
    return ERR_OCR;
  free(s->rows);
  s->rowWidth = info->size.x;
  s->rowHeight = info->size.y;
  s->rowBits = depth;
  s->rowStride = row_bytes(info->size.x, depth);
  s->rowXRes = info->resolution.x;
  s->rowYRes = info->resolution.y;
  s->rowsWritten = 0;
  s->rows = malloc((size_t)s->rowStride * s->rowHeight);
  return s->rows ? REC_OK : ERR_MEMORY;
}

int kRecWriteImg(int id, const unsigned char *buffer)
{
  Settings *s = get_settings(id);
  if (!s || !s->rows)
    return ERR_HANDLE;
  if (s->rowsWritten >= s->rowHeight)
    return ERR_OCR;
  memcpy(s->rows + (size_t)s->rowsWritten * s->rowStride, buffer, s->rowStride);
  s->rowsWritten++;
  return REC_OK;
}

int kRecStopWriteImg(int id, Image **image)
{
  Settings *s = get_settings(id);
  if (!s || !s->rows)
    return ERR_HANDLE;
  *image = new_image(s->rows, s->rowWidth, s->rowHeight, s->rowBits, s->rowStride, s->rowXRes, s->rowYRes);
  free(s->rows);
  s->rows = NULL;
  return *image ? REC_OK : ERR_MEMORY;
}

/* an image is read back row by row in the depth it was given, from its grey levels (the area
   and orientation are not taken: the whole image is read as it stands) */
int kRecStartReadImg(int id, const Image *image, int imageIndex, const void *area, int orientation, uint16_t *lineLength)
{
  Settings *s = get_settings(id);
  if (!s || !image)
    return ERR_HANDLE;
  s->readImage = image;
  s->rowsRead = 0;
  *lineLength = (uint16_t)row_bytes(image->width, image->bits);
  return REC_OK;
}

int kRecReadImg(int id, unsigned char *buffer)
{
  Settings *s = get_settings(id);
  if (!s || !s->readImage)
    return ERR_HANDLE;
  const Image *image = s->readImage;
  if (s->rowsRead >= image->height)
    return ERR_OCR;
  const unsigned char *grey = image->grey + (size_t)s->rowsRead++ * image->width;
  memset(buffer, 0, row_bytes(image->width, image->bits));
  for (int x = 0; x < image->width; x++)
    switch (image->bits)
    {
    case 1: if (grey[x] < 128) buffer[x >> 3] |= (unsigned char)(0x80 >> (x & 7)); break;
    case 4: buffer[x >> 1] |= (unsigned char)((x & 1) ? grey[x] >> 4 : grey[x] & 0xF0); break;
    case 8: buffer[x] = grey[x]; break;
    default: buffer[3 * x] = buffer[3 * x + 1] = buffer[3 * x + 2] = grey[x]; break;
    }
  return REC_OK;
}

int kRecStopReadImg(int id)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  s->readImage = NULL;
  return REC_OK;
}

int kRecGetImgInfo(int id, const Image *image, int imageIndex, ImageInfo *info)
{
  if (!image)
    return ERR_HANDLE;
  info->size.x = image->width;
  info->size.y = image->height;
  info->resolution.x = image->xres;
  info->resolution.y = image->yres;
  info->bitsPerPixel = (uint16_t)image->bits;
  info->bytesPerLine = row_bytes(image->width, image->bits);
  info->origin = 0;
  return REC_OK;
}

static void free_results(Image *image)
{
  free(image->letters);
  free(image->text);
  image->letters = NULL;
  image->text = NULL;
  image->letterCount = 0;
}

int kRecFreeImg(Image *image)
{
  if (!image)
    return ERR_HANDLE;
  free_results(image);
  free(image->grey);
  free(image);
  return REC_OK;
}

int kRecFreeRecognitionData(Image *image)
{
  if (!image)
    return ERR_HANDLE;
  free_results(image);
  return REC_OK;
}

static int report(Settings *s, int percent)
{
  int monitor[2] = { percent, 0 };
  return s->progress && s->progress(monitor, s->progressContext) != 0;
}

/* the first code point of a UTF-8 character, if it fits in 16 bits */
static uint16_t utf16_of(const char *text)
{
  const unsigned char *p = (const unsigned char *)text;
  if (p[0] < 0x80) return p[0];
  if ((p[0] & 0xE0) == 0xC0) return (uint16_t)(((p[0] & 0x1F) << 6) | (p[1] & 0x3F));
  if ((p[0] & 0xF0) == 0xE0) return (uint16_t)(((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F));
  return '?';
}

static int add_letter(Image *image, int *capacity, const Letter *letter)
{
  if (image->letterCount == *capacity)
  {
    int grown = *capacity ? 2 * *capacity : 64;
    Letter *letters = realloc(image->letters, grown * sizeof(Letter));
    if (!letters)
      return 0;
    image->letters = letters;
    *capacity = grown;
  }
  image->letters[image->letterCount++] = *letter;
  return 1;
}

/* Tesseract's language names for the languages whose data Debian ships here */
static const char *tesseract_language(const Settings *s)
{
  return s->o.languages[LANG_ENG] ? "eng" : NULL;
}

static TessBaseAPI *start_tesseract(const Settings *s, const Image *image)
{
  const char *language = tesseract_language(s);
  if (!language)
    return NULL;
  TessBaseAPI *api = TessBaseAPICreate();
  if (TessBaseAPIInit3(api, NULL, language) != 0)
  {
    TessBaseAPIDelete(api);
    return NULL;
  }
  TessBaseAPISetImage(api, image->grey, image->width, image->height, 1, image->width);
  if (image->xres > 0)
    TessBaseAPISetSourceResolution(api, image->xres);
  return api;
}

static void stop_tesseract(TessBaseAPI *api)
{
  TessBaseAPIEnd(api);
  TessBaseAPIDelete(api);
}

static void set_area(TessBaseAPI *api, const Zone *zone)
{
  if (zone)
    TessBaseAPISetRectangle(api, zone->left, zone->top, zone->right - zone->left + 1, zone->bottom - zone->top + 1);
}

static void add_ocr_zone(Image *image, int left, int top, int right, int bottom)
{
  if (image->ocrZoneCount == MAX_ZONES)
    return;
  Zone *zone = &image->ocrZones[image->ocrZoneCount++];
  memset(zone, 0, sizeof(Zone));
  zone->left = left;
  zone->top = top;
  zone->right = right - 1;
  zone->bottom = bottom - 1;
}

/* the letters Tesseract read in the area last recognised; zone -1 makes a zone of each block */
static int collect_letters(TessBaseAPI *api, Image *image, int zone, int *capacity, Settings *s)
{
  TessResultIterator *it = TessBaseAPIGetIterator(api);
  if (!it)
    return REC_OK;
  const TessPageIterator *page = TessResultIteratorGetPageIteratorConst(it);
  int result = REC_OK, first = 1, lastRight = 0;
  do
  {
    int left, top, right, bottom;
    if (zone < 0 && TessPageIteratorIsAtBeginningOf(page, RIL_BLOCK)
        && TessPageIteratorBoundingBox(page, RIL_BLOCK, &left, &top, &right, &bottom))
      add_ocr_zone(image, left, top, right, bottom);
    char *symbol = TessResultIteratorGetUTF8Text(it, RIL_SYMBOL);
    if (!symbol || !TessPageIteratorBoundingBox(page, RIL_SYMBOL, &left, &top, &right, &bottom))
    {
      TessDeleteText(symbol);
      continue;
    }
    Letter letter;
    memset(&letter, 0, sizeof(letter));
    letter.reserved = 1; /* background: palette entry 1, white; text: entry 0, black */
    letter.top = (uint16_t)top;
    letter.height = (uint16_t)(bottom - top);
    letter.baseline = (uint16_t)bottom;
    letter.capitalHeight = (uint16_t)(bottom - top);
    letter.zoneIndex = (uint16_t)(zone < 0 ? image->ocrZoneCount - 1 : zone);
    letter.language = LANG_ENG;
    if (TessPageIteratorIsAtBeginningOf(page, RIL_WORD))
    {
      s->statistics[1]++;
      if (!first || image->letterCount > 0)
      {
        letter.code = ' ';
        letter.left = (uint16_t)lastRight;
        letter.width = (uint16_t)(left > lastRight ? left - lastRight : 0);
        letter.indexes.space.spacesCount = 1;
        letter.confidence = 100;
        if (!add_letter(image, capacity, &letter))
          result = ERR_MEMORY;
      }
    }
    letter.code = utf16_of(symbol);
    letter.left = (uint16_t)left;
    letter.width = (uint16_t)(right - left);
    letter.indexes.dword = 0;
    letter.confidence = (uint8_t)TessResultIteratorConfidence(it, RIL_SYMBOL);
    if (!add_letter(image, capacity, &letter))
      result = ERR_MEMORY;
    s->statistics[0]++;
    lastRight = right;
    first = 0;
    TessDeleteText(symbol);
  } while (result == REC_OK && TessResultIteratorNext(it, RIL_SYMBOL));
  TessResultIteratorDelete(it);
  return result;
}

static int append_text(Image *image, const char *text)
{
  size_t had = image->text ? strlen(image->text) : 0;
  char *joined = realloc(image->text, had + strlen(text) + 1);
  if (!joined)
    return ERR_MEMORY;
  strcpy(joined + had, text);
  image->text = joined;
  return REC_OK;
}

/* recognises the zones set on the page, or the whole page when none is set */
int kRecRecognize(int id, Image *image, void *reserved)
{
  Settings *s = get_settings(id);
  if (!s || !image)
    return ERR_HANDLE;
  if (!initialized)
    return API_INIT_ERR;
  if (report(s, 0))
    return ERR_ABORTED;
  clock_t start = clock();
  TessBaseAPI *api = start_tesseract(s, image);
  if (!api)
    return ERR_OCR;

  free_results(image);
  memset(s->statistics, 0, sizeof(s->statistics));
  image->ocrZoneCount = 0;
  int areas = image->zoneCount ? image->zoneCount : 1, capacity = 0, result = append_text(image, "");
  for (int z = 0; z < areas && result == REC_OK; z++)
  {
    set_area(api, image->zoneCount ? &image->zones[z] : NULL);
    if (TessBaseAPIRecognize(api, NULL) != 0)
    {
      result = ERR_OCR;
      break;
    }
    result = collect_letters(api, image, image->zoneCount ? z : -1, &capacity, s);
    char *text = TessBaseAPIGetUTF8Text(api);
    if (result == REC_OK && text)
      result = append_text(image, text);
    TessDeleteText(text);
    if (result == REC_OK && report(s, 100 * (z + 1) / areas))
      result = ERR_ABORTED;
  }
  if (image->zoneCount)
  {
    memcpy(image->ocrZones, image->zones, sizeof(image->zones));
    image->ocrZoneCount = image->zoneCount;
  }
  stop_tesseract(api);
  s->statistics[4] = (int)((clock() - start) * 1000 / CLOCKS_PER_SEC);
  return result;
}

int kRecGetStatistics(int id, int *statistics)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  memcpy(statistics, s->statistics, sizeof(s->statistics));
  return REC_OK;
}

/* the text blocks in the zones set on the page, or on the whole page, become the engine's zones */
int kRecLocateZones(int id, Image *image)
{
  Settings *s = get_settings(id);
  if (!s || !image)
    return ERR_HANDLE;
  if (!initialized)
    return API_INIT_ERR;
  TessBaseAPI *api = start_tesseract(s, image);
  if (!api)
    return ERR_OCR;
  int areas = image->zoneCount ? image->zoneCount : 1;
  image->ocrZoneCount = 0;
  for (int z = 0; z < areas; z++)
  {
    set_area(api, image->zoneCount ? &image->zones[z] : NULL);
    TessPageIterator *it = TessBaseAPIAnalyseLayout(api);
    if (!it)
      continue;
    do
    {
      int left, top, right, bottom;
      if (TessPageIteratorBoundingBox(it, RIL_BLOCK, &left, &top, &right, &bottom))
        add_ocr_zone(image, left, top, right, bottom);
    } while (TessPageIteratorNext(it, RIL_BLOCK));
    TessPageIteratorDelete(it);
  }
  stop_tesseract(api);
  return REC_OK;
}

int kRecInitZone(Zone *zone)
{
  memset(zone, 0, sizeof(Zone));
  return REC_OK;
}

int kRecInsertZone(Image *image, int imageIndex, const Zone *zone, int index)
{
  if (!image)
    return ERR_HANDLE;
  if (image->zoneCount == MAX_ZONES || index < 0 || index > image->zoneCount)
    return ERR_OCR;
  memmove(&image->zones[index + 1], &image->zones[index], (image->zoneCount - index) * sizeof(Zone));
  image->zones[index] = *zone;
  image->zoneCount++;
  return REC_OK;
}

int kRecDeleteAllZones(Image *image)
{
  if (!image)
    return ERR_HANDLE;
  image->zoneCount = 0;
  return REC_OK;
}

int kRecGetZoneCount(const Image *image, int *count)
{
  if (!image)
    return ERR_HANDLE;
  *count = image->zoneCount;
  return REC_OK;
}

int kRecGetZoneInfo(const Image *image, int imageIndex, Zone *zone, int index)
{
  if (!image)
    return ERR_HANDLE;
  if (index < 0 || index >= image->zoneCount)
    return ERR_OCR;
  *zone = image->zones[index];
  return REC_OK;
}

int kRecCopyOCRZones(Image *image)
{
  if (!image)
    return ERR_HANDLE;
  memcpy(image->zones, image->ocrZones, sizeof(image->ocrZones));
  image->zoneCount = image->ocrZoneCount;
  return REC_OK;
}

int kRecGetLetters(const Image *image, int imageIndex, Letter **letters, int *count)
{
  if (!image)
    return ERR_HANDLE;
  *count = image->letterCount;
  *letters = malloc(image->letterCount * sizeof(Letter) + 1);
  if (!*letters)
    return ERR_MEMORY;
  if (image->letterCount > 0)
    memcpy(*letters, image->letters, image->letterCount * sizeof(Letter));
  return REC_OK;
}

/* alternatives and suggestions are not made here: empty lists of UTF-16 strings */
int kRecGetChoiceStr(const Image *image, uint16_t **choices, int *length)
{
  if (!image)
    return ERR_HANDLE;
  *choices = calloc(1, sizeof(uint16_t));
  *length = 0;
  return *choices ? REC_OK : ERR_MEMORY;
}

int kRecGetSuggestionStr(const Image *image, uint16_t **suggestions, int *length)
{
  return kRecGetChoiceStr(image, suggestions, length);
}

/* the colours letters index: black text on white */
int kRecGetLetterPalette(const Image *image, uint32_t **palette, int *count)
{
  if (!image)
    return ERR_HANDLE;
  *palette = malloc(2 * sizeof(uint32_t));
  if (!*palette)
    return ERR_MEMORY;
  (*palette)[0] = 0xFF000000u;
  (*palette)[1] = 0xFFFFFFFFu;
  *count = 2;
  return REC_OK;
}

int kRecFree(void *memory)
{
  free(memory);
  return REC_OK;
}

/* the recognised text of the pages, a form feed between two pages */
int kRecConvert2DTXT(int id, Image **images, int count, const char *fileName)
{
  if (!get_settings(id))
    return ERR_HANDLE;
  for (int i = 0; i < count; i++)
    if (!images[i])
      return ERR_HANDLE;
  FILE *file = fopen(fileName, "wb");
  if (!file)
    return ERR_FILE;
  int empty = 1;
  for (int i = 0; i < count; i++)
  {
    if (i > 0)
      fputc('\f', file);
    if (images[i]->text)
    {
      fputs(images[i]->text, file);
      empty = 0;
    }
  }
  fclose(file);
  return empty ? NO_TXT_WARN : REC_OK;
}

/* RecAPIPlus: the formatted-output engine over this kernel */

int RecInitPlus(const char *company, const char *product)
{
  return kRecInit(company, product);
}

int RecQuitPlus(void)
{
  return kRecQuit();
}

/* the output formats: name, description, default file extension */
static const char *formats[][3] = { { "Text", "Plain text, a form feed between pages", "txt" } };
static int nextFormat;

static int format_index(const char *name)
{
  for (int i = 0; i < (int)(sizeof(formats) / sizeof(formats[0])); i++)
    if (strcmp(formats[i][0], name) == 0)
      return i;
  return -1;
}

static int copy_out(char *buffer, int size, const char *text)
{
  if (size <= (int)strlen(text))
    return ERR_MEMORY;
  strcpy(buffer, text);
  return REC_OK;
}

int RecGetNextOutputFormat(char *format, int size)
{
  if (nextFormat >= (int)(sizeof(formats) / sizeof(formats[0])))
    return FILE_NOMORE_WARN;
  return copy_out(format, size, formats[nextFormat++][0]);
}

int RecGetFirstOutputFormat(char *format, int size)
{
  nextFormat = 0;
  return RecGetNextOutputFormat(format, size);
}

#pragma pack(push, 2)
typedef struct
{
  char name[64], description[256], extension[16];
} FormatInfo;
#pragma pack(pop)

int RecGetOutputFormatInfo(const char *format, FormatInfo *info)
{
  int i = format_index(format);
  if (i < 0)
    return ERR_OCR;
  memset(info, 0, sizeof(FormatInfo));
  strcpy(info->name, formats[i][0]);
  strcpy(info->description, formats[i][1]);
  strcpy(info->extension, formats[i][2]);
  return REC_OK;
}

int RecSetOutputFormat(int id, const char *format)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  if (format_index(format) < 0)
    return ERR_OCR;
  strcpy(s->o.outputFormat, format);
  return REC_OK;
}

int RecGetOutputFormat(int id, char *format, int size)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  return copy_out(format, size, s->o.outputFormat);
}

int RecSetOutputLevel(int id, int level)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  s->o.outputLevel = level;
  return REC_OK;
}

int RecGetOutputLevel(int id, int *level)
{
  Settings *s = get_settings(id);
  if (!s)
    return ERR_HANDLE;
  *level = s->o.outputLevel;
  return REC_OK;
}

static int insert_page(Document *doc, Image *page, int index)
{
  if (index < 0 || index > doc->count)
    index = doc->count;
  if (doc->count == doc->capacity)
  {
    int grown = doc->capacity ? 2 * doc->capacity : 8;
    Image **pages = realloc(doc->pages, grown * sizeof(Image *));
    if (!pages)
      return ERR_MEMORY;
    doc->pages = pages;
    doc->capacity = grown;
  }
  memmove(&doc->pages[index + 1], &doc->pages[index], (doc->count - index) * sizeof(Image *));
  doc->pages[index] = page;
  doc->count++;
  return REC_OK;
}

int RecCreateDoc(int id, const char *fileName, Document **document, int flags)
{
  if (!get_settings(id))
    return ERR_HANDLE;
  *document = calloc(1, sizeof(Document));
  return *document ? REC_OK : ERR_MEMORY;
}

int RecCloseDoc(int id, Document *doc)
{
  if (!doc)
    return ERR_HANDLE;
  for (int i = 0; i < doc->count; i++)
    kRecFreeImg(doc->pages[i]);
  free(doc->pages);
  free(doc);
  return REC_OK;
}

int RecGetPageCount(int id, const Document *doc, int *count)
{
  if (!doc)
    return ERR_HANDLE;
  *count = doc->count;
  return REC_OK;
}

/* the document takes the page over */
int RecInsertPage(int id, Document *doc, Image *page, int index)
{
  if (!doc || !page)
    return ERR_HANDLE;
  return insert_page(doc, page, index);
}

int RecUpdatePage(int id, Document *doc, int index, Image *page)
{
  if (!doc || !page)
    return ERR_HANDLE;
  if (index < 0 || index >= doc->count)
    return ERR_OCR;
  kRecFreeImg(doc->pages[index]);
  doc->pages[index] = page;
  return REC_OK;
}

int RecDeletePage(int id, Document *doc, int index)
{
  if (!doc)
    return ERR_HANDLE;
  if (index < 0 || index >= doc->count)
    return ERR_OCR;
  kRecFreeImg(doc->pages[index]);
  memmove(&doc->pages[index], &doc->pages[index + 1], (doc->count - index - 1) * sizeof(Image *));
  doc->count--;
  return REC_OK;
}

int RecMovePage(int id, Document *doc, int from, int to)
{
  if (!doc)
    return ERR_HANDLE;
  if (from < 0 || from >= doc->count || to < 0 || to >= doc->count)
    return ERR_OCR;
  Image *page = doc->pages[from];
  memmove(&doc->pages[from], &doc->pages[from + 1], (doc->count - from - 1) * sizeof(Image *));
  memmove(&doc->pages[to + 1], &doc->pages[to], (doc->count - 1 - to) * sizeof(Image *));
  doc->pages[to] = page;
  return REC_OK;
}

/* the data file: "RECDOC", the page count, then each page's size, depth, resolution, grey
   pixels, letters, zones and text */
static const char magic[8] = "RECDOC1";

int RecSaveDoc(int id, const Document *doc, const char *fileName)
{
  if (!doc)
    return ERR_HANDLE;
  FILE *file = fopen(fileName, "wb");
  if (!file)
    return ERR_FILE;
  int ok = fwrite(magic, sizeof(magic), 1, file) == 1 && fwrite(&doc->count, sizeof(int), 1, file) == 1;
  for (int i = 0; ok && i < doc->count; i++)
  {
    const Image *page = doc->pages[i];
    int header[8] = { page->width, page->height, page->bits, page->xres, page->yres, page->letterCount,
                      page->zoneCount, page->text ? (int)strlen(page->text) : -1 };
    ok = fwrite(header, sizeof(header), 1, file) == 1
         && fwrite(page->grey, (size_t)page->width * page->height, 1, file) == 1
         && (page->letterCount == 0 || fwrite(page->letters, sizeof(Letter), page->letterCount, file) == (size_t)page->letterCount)
         && (page->zoneCount == 0 || fwrite(page->zones, sizeof(Zone), page->zoneCount, file) == (size_t)page->zoneCount)
         && (header[7] <= 0 || fwrite(page->text, header[7], 1, file) == 1);
  }
  ok = fclose(file) == 0 && ok;
  return ok ? REC_OK : ERR_FILE;
}

static Image *read_page(FILE *file)
{
  int header[8];
  if (fread(header, sizeof(header), 1, file) != 1 || header[0] <= 0 || header[1] <= 0
      || header[5] < 0 || header[6] < 0 || header[6] > MAX_ZONES)
    return NULL;
  Image *page = calloc(1, sizeof(Image));
  if (!page)
    return NULL;
  page->width = header[0];
  page->height = header[1];
  page->bits = header[2];
  page->xres = header[3];
  page->yres = header[4];
  page->letterCount = header[5];
  page->zoneCount = header[6];
  page->grey = malloc((size_t)page->width * page->height);
  page->letters = malloc(page->letterCount * sizeof(Letter) + 1);
  page->text = header[7] >= 0 ? calloc(header[7] + 1, 1) : NULL;
  if (!page->grey || !page->letters || (header[7] >= 0 && !page->text)
      || fread(page->grey, (size_t)page->width * page->height, 1, file) != 1
      || (page->letterCount && fread(page->letters, sizeof(Letter), page->letterCount, file) != (size_t)page->letterCount)
      || (page->zoneCount && fread(page->zones, sizeof(Zone), page->zoneCount, file) != (size_t)page->zoneCount)
      || (header[7] > 0 && fread(page->text, header[7], 1, file) != 1))
  {
    kRecFreeImg(page);
    return NULL;
  }
  return page;
}

int RecOpenDoc(int id, const char *fileName, Document **document)
{
  char head[8];
  int count;
  if (!get_settings(id))
    return ERR_HANDLE;
  FILE *file = fopen(fileName, "rb");
  if (!file)
    return ERR_FILE;
  int result = fread(head, sizeof(head), 1, file) == 1 && memcmp(head, magic, sizeof(magic)) == 0
               && fread(&count, sizeof(int), 1, file) == 1 && count >= 0 ? REC_OK : ERR_FILE;
  Document *doc = result == REC_OK ? calloc(1, sizeof(Document)) : NULL;
  if (result == REC_OK && !doc)
    result = ERR_MEMORY;
  for (int i = 0; result == REC_OK && i < count; i++)
  {
    Image *page = read_page(file);
    result = page ? insert_page(doc, page, doc->count) : ERR_FILE;
    if (result != REC_OK && page)
      kRecFreeImg(page);
  }
  fclose(file);
  if (result != REC_OK && doc)
    RecCloseDoc(id, doc);
  *document = result == REC_OK ? doc : NULL;
  return result;
}

/* writes the document in the output format chosen: for Text, the pages as kRecConvert2DTXT does */
int RecConvert2Doc(int id, const Document *doc, const char *fileName)
{
  Settings *s = get_settings(id);
  if (!s || !doc)
    return ERR_HANDLE;
  if (format_index(s->o.outputFormat) < 0)
    return ERR_OCR;
  return kRecConvert2DTXT(id, doc->pages, doc->count, fileName);
}
