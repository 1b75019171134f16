/*
 * Stand-in for ISE.dll, the scan module of the scanner driver, built as libISE.so so that Mono's
 * DllImport("ISE.dll") finds it beside the program. It lists the device names written one a line
 * in the text file that the environment variable ISE_DEVICE_LIST names. The list is laid out as
 * ScanUtilityModel.GetDevices reads it: consecutive 4-byte entries, each the address of an ANSI
 * name. The list and the names are kept below 2 GiB (MAP_32BIT on x86-64, a low address hint
 * elsewhere), so the addresses fit in 4 bytes in a 64-bit process too.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>

#ifdef MAP_32BIT
#define LOW_FLAGS MAP_32BIT
#define LOW_HINT NULL
#else
#define LOW_FLAGS 0
#define LOW_HINT ((void *)0x10000000)
#endif

/* The mapping starts with its own length; the list that callers see follows it. */
#define HEADER_SIZE sizeof(size_t)

int SCM_InitializeScanModule(void)
{
    return 1;
}

int SCM_TerminateScanModule(void)
{
    return 1;
}

int SCM_GetDeviceList(void **list, uint32_t *size, void *window)
{
    const char *path = getenv("ISE_DEVICE_LIST");
    FILE *file = path != NULL ? fopen(path, "rb") : NULL;
    char *text, *line, *names;
    long length, i;
    uint32_t count = 0;
    size_t mapped;
    unsigned char *memory;

    (void)window;
    *list = NULL;
    *size = 0;
    if (file == NULL) {
        return 0;
    }
    fseek(file, 0, SEEK_END);
    length = ftell(file);
    rewind(file);
    text = calloc(1, length + 1);
    if (fread(text, 1, length, file) != (size_t)length) {
        fclose(file);
        free(text);
        return 0;
    }
    fclose(file);

    for (i = 0; i < length; i++) {
        if (text[i] == '\r' || text[i] == '\n') {
            text[i] = '\0';
        }
    }
    for (line = text; line < text + length; line += strlen(line) + 1) {
        count += *line != '\0';
    }
    mapped = HEADER_SIZE + count * 4 + length + 1;
    memory = mmap(LOW_HINT, mapped, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | LOW_FLAGS, -1, 0);
    if (memory == MAP_FAILED) {
        free(text);
        return 0;
    }
    memcpy(memory, &mapped, HEADER_SIZE);
    names = (char *)memory + HEADER_SIZE + count * 4;
    /* The names stay NUL-terminated where the line ends were. */
    for (line = text, count = 0; line < text + length; line += strlen(line) + 1) {
        if (*line != '\0') {
            uint32_t address = (uint32_t)(uintptr_t)(names + (line - text));
            memcpy(memory + HEADER_SIZE + count++ * 4, &address, 4);
        }
    }
    memcpy(names, text, length);
    free(text);
    *list = memory + HEADER_SIZE;
    *size = count;
    return 1;
}

int SCM_ReleaseDeviceList(void *list, uint32_t size)
{
    size_t mapped;

    (void)size;
    if (list != NULL) {
        memcpy(&mapped, (char *)list - HEADER_SIZE, HEADER_SIZE);
        munmap((char *)list - HEADER_SIZE, mapped);
    }
    return 1;
}
