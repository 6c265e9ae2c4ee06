/*
 * Stand-in for the few kernel32.dll calls ImageGear.Barcode's WorkerLoader and WorkerCleanup make
 * to extract and load the native barcode engine (GetNativeSystemInfo, LoadLibrary, FreeLibrary,
 * GetModuleFileName, GetPrivateProfileString, GetLongPathName, GetWindowsDirectory). Windows
 * can't be had here; on Linux they go to dlopen/dlclose, /proc/self/exe and a plain INI reader.
 * Mono maps kernel32.dll to this library through ImageGear.Barcode.dll.config.
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/BarcodeNative/libBarcodeKernel32.so stubs/BarcodeNative/kernel32.c -ldl
 */
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef struct
{
  unsigned short arch, reserved;
  unsigned int pageSize;
  void *minAddress, *maxAddress, *mask;
  unsigned int processors, processorType, granularity;
  unsigned short level, revision;
} SystemInfo;

void GetNativeSystemInfo(SystemInfo *info)
{
  memset(info, 0, sizeof(*info));
#if defined(__x86_64__)
  info->arch = 9;
#elif defined(__i386__)
  info->arch = 0;
#else
  info->arch = 65535;
#endif
  info->pageSize = (unsigned int)sysconf(_SC_PAGESIZE);
  info->processors = (unsigned int)sysconf(_SC_NPROCESSORS_ONLN);
}

/* The loads not yet freed, a handle each, so that FreeLibrary fails once all are dropped. */
static void *loaded[64];
static int loads[64];

void *LoadLibrary(const char *fileName)
{
  int i;
  void *module = dlopen(fileName, RTLD_NOW | RTLD_GLOBAL);
  for (i = 0; module && i < 64; i++)
  {
    if (loaded[i] == module || loads[i] == 0)
    {
      loaded[i] = module;
      loads[i]++;
      break;
    }
  }
  return module;
}

int FreeLibrary(void *module)
{
  int i;
  for (i = 0; module && i < 64; i++)
  {
    if (loaded[i] == module && loads[i] > 0)
    {
      loads[i]--;
      return dlclose(module) == 0;
    }
  }
  return 0;
}

static unsigned int copy(char *buffer, unsigned int size, const char *text)
{
  if (size == 0) return 0;
  strncpy(buffer, text, size - 1);
  buffer[size - 1] = 0;
  return (unsigned int)strlen(buffer);
}

unsigned int GetModuleFileName(void *module, char *fileName, unsigned int size)
{
  char path[4096];
  ssize_t n = readlink("/proc/self/exe", path, sizeof(path) - 1);
  if (module || n <= 0) return 0;
  path[n] = 0;
  return copy(fileName, size, path);
}

unsigned int GetLongPathName(const char *shortPath, char *longPath, unsigned int size) { return copy(longPath, size, shortPath); }

unsigned int GetWindowsDirectory(char *buffer, unsigned int size) { return copy(buffer, size, "/"); }

unsigned int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue, char *returned, unsigned int size, const char *fileName)
{
  char line[1024], current[256] = "";
  FILE *f = fopen(fileName, "r");
  if (f)
  {
    while (fgets(line, sizeof(line), f))
    {
      char *eq, *end = line + strcspn(line, "\r\n");
      *end = 0;
      if (line[0] == '[' && (eq = strchr(line, ']')))
      {
        *eq = 0;
        snprintf(current, sizeof(current), "%s", line + 1);
      }
      else if ((eq = strchr(line, '=')) && strcasecmp(current, section) == 0)
      {
        *eq = 0;
        if (strcasecmp(line, key) == 0)
        {
          fclose(f);
          return copy(returned, size, eq + 1);
        }
      }
    }
    fclose(f);
  }
  return copy(returned, size, defaultValue ? defaultValue : "");
}
