/*
 * Stand-in for UIC.dll, the UI controller of the scanner driver, built as libUIC.so so that
 * Mono's DllImport("UIC.dll") finds it beside the program. Each UIController_Initialize makes a
 * handle; UIController_SetDeviceInformation reads the device's two caddis files into it, the LLD
 * file and then the UI file, and the other calls answer from what it read. The stand-in's caddis
 * files are plain text, one entry a line, numbers decimal or 0x-hex:
 *
 *   value <id> <number>           what UIController_GetValue answers for <id>
 *   string <id> <text>            what UIController_GetString answers for <id> (rest of the line)
 *   button <control id> <visible> a function button, in order (4000 shown, 4001 hidden)
 *
 * The ids are those of Constants.UicDefinitions (SU_UIID_*), the control ids those that
 * MainWindowViewModel names. Other lines are passed over; an id that no line gives answers 0 or null.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_ENTRIES 256

struct button_info {
    int32_t control_id;
    int32_t visible;
};

struct controller {
    int value_ids[MAX_ENTRIES], values[MAX_ENTRIES], value_count;
    int string_ids[MAX_ENTRIES], string_count;
    uint16_t *strings[MAX_ENTRIES];
    struct button_info buttons[MAX_ENTRIES];
    int button_count;
};

/* UTF-16 to UTF-8, for the file paths. */
static char *to_utf8(const uint16_t *text)
{
    size_t length = 0, i;
    char *result, *out;

    while (text[length] != 0) {
        length++;
    }
    out = result = malloc(length * 3 + 1);
    for (i = 0; i < length; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        }
        if (c < 0x80) {
            *out++ = (char)c;
        } else if (c < 0x800) {
            *out++ = (char)(0xC0 | c >> 6);
            *out++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *out++ = (char)(0xE0 | c >> 12);
            *out++ = (char)(0x80 | (c >> 6 & 0x3F));
            *out++ = (char)(0x80 | (c & 0x3F));
        } else {
            *out++ = (char)(0xF0 | c >> 18);
            *out++ = (char)(0x80 | (c >> 12 & 0x3F));
            *out++ = (char)(0x80 | (c >> 6 & 0x3F));
            *out++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *out = '\0';
    return result;
}

/* UTF-8 to UTF-16, for the strings handed back. */
static uint16_t *to_utf16(const char *text)
{
    const unsigned char *in = (const unsigned char *)text;
    uint16_t *result = malloc((strlen(text) + 1) * sizeof(uint16_t)), *out = result;

    while (*in != '\0') {
        uint32_t c = *in++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
        while (more-- > 0 && (*in & 0xC0) == 0x80) {
            c = c << 6 | (*in++ & 0x3F);
        }
        if (c >= 0x10000) {
            *out++ = (uint16_t)(0xD800 + ((c - 0x10000) >> 10));
            c = 0xDC00 + ((c - 0x10000) & 0x3FF);
        }
        *out++ = (uint16_t)c;
    }
    *out = 0;
    return result;
}

static void clear(struct controller *controller)
{
    int i;

    for (i = 0; i < controller->string_count; i++) {
        free(controller->strings[i]);
    }
    memset(controller, 0, sizeof *controller);
}

static int read_caddis(struct controller *controller, const uint16_t *path)
{
    char *name = to_utf8(path), line[1024], text[1024];
    FILE *file = fopen(name, "r");
    long id, number;

    free(name);
    if (file == NULL) {
        return 0;
    }
    while (fgets(line, sizeof line, file) != NULL) {
        line[strcspn(line, "\r\n")] = '\0';
        if (sscanf(line, "value %li %li", &id, &number) == 2 && controller->value_count < MAX_ENTRIES) {
            controller->value_ids[controller->value_count] = (int)id;
            controller->values[controller->value_count++] = (int)number;
        } else if (sscanf(line, "string %li %1023[^\n]", &id, text) == 2 && controller->string_count < MAX_ENTRIES) {
            controller->string_ids[controller->string_count] = (int)id;
            controller->strings[controller->string_count++] = to_utf16(text);
        } else if (sscanf(line, "button %li %li", &id, &number) == 2 && controller->button_count < MAX_ENTRIES) {
            controller->buttons[controller->button_count].control_id = (int32_t)id;
            controller->buttons[controller->button_count++].visible = (int32_t)number;
        }
    }
    fclose(file);
    return 1;
}

int UIController_Initialize(void **handle)
{
    *handle = calloc(1, sizeof(struct controller));
    return *handle != NULL;
}

int UIController_Terminate(void **handle)
{
    if (*handle != NULL) {
        clear(*handle);
        free(*handle);
        *handle = NULL;
    }
    return 1;
}

int UIController_SetDeviceInformation(void *handle, const uint16_t *lld_path, const uint16_t *ui_path)
{
    if (handle == NULL || lld_path == NULL || ui_path == NULL) {
        return 0;
    }
    clear(handle);
    return read_caddis(handle, lld_path) && read_caddis(handle, ui_path);
}

int UIController_GetValue(void *handle, int id)
{
    struct controller *controller = handle;
    int i;

    for (i = 0; controller != NULL && i < controller->value_count; i++) {
        if (controller->value_ids[i] == id) {
            return controller->values[i];
        }
    }
    return 0;
}

const uint16_t *UIController_GetString(void *handle, int id)
{
    struct controller *controller = handle;
    int i;

    for (i = 0; controller != NULL && i < controller->string_count; i++) {
        if (controller->string_ids[i] == id) {
            return controller->strings[i];
        }
    }
    return NULL;
}

int UIController_GetFunctionButtonCount(void *handle, uint32_t *count)
{
    struct controller *controller = handle;

    if (controller == NULL) {
        return 0;
    }
    *count = (uint32_t)controller->button_count;
    return 1;
}

int UIController_GetFunctionButton(void *handle, struct button_info *buttons, uint32_t *count)
{
    struct controller *controller = handle;

    if (controller == NULL) {
        return 0;
    }
    if (*count > (uint32_t)controller->button_count) {
        *count = (uint32_t)controller->button_count;
    }
    memcpy(buttons, controller->buttons, *count * sizeof(struct button_info));
    return 1;
}
