/*
 * STAND-IN for the bridge maker's native library HidUsb_CP2110.dll, and for the CP2110 bridges and
 * the meters behind them, so that the library runs off Windows without hardware. It is not the real
 * library and drives no device. The build compiles it into libHidUsb_CP2110.dll.so, which
 * DllImport("HidUsb_CP2110.dll") finds beside the program.
 *
 * The "USB bus" is a devices file: $CP2110_STUB_DEVICES, else cp2110-devices.txt in the working
 * folder, read afresh by every enumerating call; a missing file means no meter. One meter a line:
 *     VID PID SERIAL [QUANTITY=VALUE ...]      e.g.  10C4 EA80 MTR0001 VOLT:DC=3.3 RES=4700
 * with VID and PID in hex and QUANTITY one of VOLT:DC VOLT:AC CURR:DC CURR:AC RES FRES (what the
 * probes see, in volts, amperes or ohms; one not given reads 0). Blank and '#' lines are skipped.
 *
 * Only the entry points that UsbHidDevice and UsbHidApi call are here, with the signatures of
 * src/Lib/SLABHIDMethod.cs (a C# bool crosses as a 4-byte int). Each meter keeps its settings by
 * serial for the life of the process. Written bytes are the meter's input, one command a line
 * ended by CR LF; while the UART is enabled each command's answer is queued with CR LF after it,
 * and Read hands the queue over without waiting.
 */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define HID_UART_SUCCESS 0x00
#define HID_UART_DEVICE_NOT_FOUND 0x01
#define HID_UART_INVALID_HANDLE 0x02
#define HID_UART_INVALID_PARAMETER 0x04
#define HID_UART_READ_TIMED_OUT 0x12
#define HID_UART_GET_SERIAL_STR 0x04

#define MAX_METERS 64
#define QUANTITIES 6
#define TEXT 256

enum { MANUFACTURER, PRODUCT, SERIAL };

/* The meter's functions: short names for readings, long names (DMM501Device's constants) for
 * configuring one. Each belongs to one settings group: voltage, current or resistance, whose
 * SENS name is the short name of its first function. */
static const char *short_names[QUANTITIES] = { "VOLT:DC", "VOLT:AC", "CURR:DC", "CURR:AC", "RES", "FRES" };
static const char *long_names[QUANTITIES] = { "VOLTage:DC", "VOLTage:AC", "CURRent:DC", "CURRent:AC", "RESistance", "FRESistance" };
static const char units[3] = { 'V', 'A', 'R' };
static const char *setting_names[3] = { "RANG", "RES", "DEL" };
static const double sample_rates[] = { 2.5, 5, 10, 15, 25, 30, 50, 60, 100, 500, 1000, 2000, 3750, 7500, 15000, 30000 };

/* One line of the devices file. */
typedef struct
{
    unsigned short vid, pid;
    char serial[64];
    double values[QUANTITIES];
} entry_t;

/* One meter's bridge and meter state, kept by serial. */
typedef struct
{
    char key[64];
    int open, uart_enabled, buffer_on;
    unsigned read_timeout, write_timeout, baud_rate;
    unsigned char data_bits, parity, stop_bits, flow_control, power, power_mode, flush_buffers;
    unsigned short vid, pid, release_version, lock_word;
    char strings[3][TEXT];
    char settings[3][3][32];
    double sample_rate;
    char input[1024];
    size_t input_length;
    char *output;
    size_t output_length;
} meter_t;

static meter_t meters[MAX_METERS];
static int meter_count;
static pthread_mutex_t mutex = PTHREAD_MUTEX_INITIALIZER;

static int find_name(const char **names, int count, const char *name)
{
    for (int i = 0; i < count; i++)
    {
        if (strcmp(names[i], name) == 0)
        {
            return i;
        }
    }
    return -1;
}

/* Reads the devices file into entries; returns how many. */
static int read_devices(entry_t *entries)
{
    const char *path = getenv("CP2110_STUB_DEVICES");
    FILE *file = fopen((path && *path) ? path : "cp2110-devices.txt", "r");
    char line[1024];
    int count = 0;
    if (!file)
    {
        return 0;
    }
    while (count < MAX_METERS && fgets(line, sizeof line, file))
    {
        entry_t *entry = &entries[count];
        char *vid = strtok(line, " \t\r\n");
        char *pid = strtok(NULL, " \t\r\n");
        char *serial = strtok(NULL, " \t\r\n");
        char *field;
        if (!serial || vid[0] == '#')
        {
            continue;
        }
        memset(entry, 0, sizeof *entry);
        entry->vid = (unsigned short)strtoul(vid, NULL, 16);
        entry->pid = (unsigned short)strtoul(pid, NULL, 16);
        snprintf(entry->serial, sizeof entry->serial, "%s", serial);
        while ((field = strtok(NULL, " \t\r\n")))
        {
            char *equals = strchr(field, '=');
            int quantity;
            if (equals)
            {
                *equals = 0;
                if ((quantity = find_name(short_names, QUANTITIES, field)) >= 0)
                {
                    entry->values[quantity] = strtod(equals + 1, NULL);
                }
            }
        }
        count++;
    }
    fclose(file);
    return count;
}

/* Counts the meters with this VID and PID, and copies the index-th of them into found. */
static unsigned find_device(unsigned index, unsigned short vid, unsigned short pid, entry_t *found)
{
    entry_t entries[MAX_METERS];
    int count = read_devices(entries);
    unsigned matches = 0;
    for (int i = 0; i < count; i++)
    {
        if (entries[i].vid == vid && entries[i].pid == pid && matches++ == index)
        {
            *found = entries[i];
        }
    }
    return matches;
}

/* The state of an open handle, or NULL. */
static meter_t *meter_of(void *device)
{
    intptr_t i = (intptr_t)device - 1;
    return (i >= 0 && i < meter_count && meters[i].open) ? &meters[i] : NULL;
}

/* The state kept for this serial, made with the defaults on first use. */
static meter_t *meter_for(const entry_t *entry)
{
    meter_t *meter;
    for (int i = 0; i < meter_count; i++)
    {
        if (strcmp(meters[i].key, entry->serial) == 0)
        {
            return &meters[i];
        }
    }
    if (meter_count == MAX_METERS)
    {
        return NULL;
    }
    meter = &meters[meter_count++];
    snprintf(meter->key, sizeof meter->key, "%s", entry->serial);
    snprintf(meter->strings[MANUFACTURER], TEXT, "Stand-in");
    snprintf(meter->strings[PRODUCT], TEXT, "HID-to-UART bridge stand-in");
    snprintf(meter->strings[SERIAL], TEXT, "%s", entry->serial);
    meter->read_timeout = meter->write_timeout = 1000;
    meter->baud_rate = 115200;
    meter->data_bits = 3;
    meter->vid = entry->vid;
    meter->pid = entry->pid;
    meter->power = 0x32;
    meter->power_mode = 1;
    meter->release_version = 0x0100;
    meter->lock_word = 0xFF0F;
    meter->sample_rate = 2000;
    for (int group = 0; group < 3; group++)
    {
        strcpy(meter->settings[group][0], "AUTO");
        strcpy(meter->settings[group][1], "0.001");
        strcpy(meter->settings[group][2], "0");
    }
    return meter;
}

/* The file's value for a function, rounded to the resolution where that is a number. */
static void read_value(meter_t *meter, int quantity, const char *resolution, char *reply, size_t size)
{
    entry_t entries[MAX_METERS];
    int count = read_devices(entries);
    double value = 0, step;
    char *end;
    int decimals = 9;
    for (int i = 0; i < count; i++)
    {
        if (strcmp(entries[i].serial, meter->key) == 0)
        {
            value = entries[i].values[quantity];
        }
    }
    step = strtod(resolution, &end);
    if (end != resolution && *end == 0 && step > 0)
    {
        value = round(value / step) * step;
        decimals = (int)ceil(-log10(step) - 1e-9);
        decimals = decimals < 0 ? 0 : decimals > 15 ? 15 : decimals;
    }
    snprintf(reply, size, "%.*f", decimals, value);
}

/* A SENS:<group>:<setting> command: set with " X", ask with "?". */
static void sense_command(meter_t *meter, const char *command, char *reply, size_t size)
{
    for (int group = 0; group < 3; group++)
    {
        const char *name = short_names[2 * group];
        size_t length = strlen(name);
        if (strncmp(command, name, length) != 0 || command[length] != ':')
        {
            continue;
        }
        for (int setting = 0; setting < 3; setting++)
        {
            const char *rest = command + length + 1;
            size_t name_length = strlen(setting_names[setting]);
            char *value = meter->settings[group][setting];
            if (strncmp(rest, setting_names[setting], name_length) != 0)
            {
                continue;
            }
            rest += name_length;
            if (strcmp(rest, "?") == 0)
            {
                if (setting == 0 && strcasecmp(value, "AUTO") != 0)
                {
                    snprintf(reply, size, "%s%c", value, units[group]);
                }
                else
                {
                    snprintf(reply, size, "%s", value);
                }
                return;
            }
            if (rest[0] == ' ')
            {
                snprintf(value, sizeof meter->settings[group][setting], "%s", rest + 1);
                snprintf(reply, size, "OK");
                return;
            }
        }
    }
}

/* Answers one command line; anything it doesn't know gets "ERR". */
static void run_command(meter_t *meter, char *command)
{
    char reply[128] = "ERR";
    char *arguments;
    int quantity;
    size_t length;
    if (strcmp(command, "*IDN?") == 0)
    {
        snprintf(reply, sizeof reply, "Bench multimeter stand-in,%s,1.0", meter->key);
    }
    else if (strncmp(command, "MEAS:", 5) == 0 && (arguments = strchr(command, '?')))
    {
        char *resolution = strchr(arguments, ',');
        *arguments++ = 0;
        if (resolution)
        {
            *resolution++ = 0;
        }
        if ((quantity = find_name(short_names, QUANTITIES, command + 5)) >= 0)
        {
            read_value(meter, quantity, resolution ? resolution : "", reply, sizeof reply);
        }
        else if ((quantity = find_name(long_names, QUANTITIES, command + 5)) >= 0)
        {
            snprintf(meter->settings[quantity / 2][0], 32, "%s", arguments);
            snprintf(meter->settings[quantity / 2][1], 32, "%s", resolution ? resolution : "");
            snprintf(reply, sizeof reply, "OK");
        }
    }
    else if (strncmp(command, "SENS:", 5) == 0)
    {
        sense_command(meter, command + 5, reply, sizeof reply);
    }
    else if (strcmp(command, "SENSe:SRATe?") == 0)
    {
        snprintf(reply, sizeof reply, "%gsps", meter->sample_rate);
    }
    else if (strncmp(command, "SENSe:SRATe ", 12) == 0)
    {
        double rate = strtod(command + 12, NULL);
        for (size_t i = 0; i < sizeof sample_rates / sizeof sample_rates[0]; i++)
        {
            if (rate == sample_rates[i])
            {
                meter->sample_rate = rate;
                snprintf(reply, sizeof reply, "OK");
            }
        }
    }
    else if (strcmp(command, "SENSe:BUFFer?") == 0)
    {
        snprintf(reply, sizeof reply, "%s", meter->buffer_on ? "On" : "Off");
    }
    else if (strcmp(command, "SENSe:BUFFer On") == 0 || strcmp(command, "SENSe:BUFFer Off") == 0)
    {
        meter->buffer_on = strcmp(command + 13, "On") == 0;
        snprintf(reply, sizeof reply, "OK");
    }
    length = strlen(reply);
    meter->output = realloc(meter->output, meter->output_length + length + 2);
    memcpy(meter->output + meter->output_length, reply, length);
    memcpy(meter->output + meter->output_length + length, "\r\n", 2);
    meter->output_length += length + 2;
}

/* Every call on a handle takes the one lock and finds its open meter, or NULL. */
static meter_t *lock_meter(void *device)
{
    pthread_mutex_lock(&mutex);
    return meter_of(device);
}

static int unlock_meter(meter_t *meter)
{
    pthread_mutex_unlock(&mutex);
    return meter ? HID_UART_SUCCESS : HID_UART_INVALID_HANDLE;
}

int CsHidUart_GetNumDevices(unsigned *numDevices, unsigned short vid, unsigned short pid)
{
    entry_t unused;
    pthread_mutex_lock(&mutex);
    *numDevices = find_device((unsigned)-1, vid, pid, &unused);
    pthread_mutex_unlock(&mutex);
    return HID_UART_SUCCESS;
}

int CsHidUart_GetString(unsigned deviceNum, unsigned short vid, unsigned short pid, char *deviceString, unsigned short options)
{
    entry_t entry;
    int found;
    if (options != HID_UART_GET_SERIAL_STR)
    {
        return HID_UART_INVALID_PARAMETER;
    }
    pthread_mutex_lock(&mutex);
    if ((found = find_device(deviceNum, vid, pid, &entry) > deviceNum))
    {
        strcpy(deviceString, entry.serial);
    }
    pthread_mutex_unlock(&mutex);
    return found ? HID_UART_SUCCESS : HID_UART_DEVICE_NOT_FOUND;
}

/* Opening a meter that is open already gives the same handle. */
int CsHidUart_Open(void **device, unsigned deviceNum, unsigned short vid, unsigned short pid)
{
    entry_t entry;
    meter_t *meter = NULL;
    pthread_mutex_lock(&mutex);
    if (find_device(deviceNum, vid, pid, &entry) > deviceNum && (meter = meter_for(&entry)))
    {
        meter->open = 1;
        *device = (void *)(intptr_t)(meter - meters + 1);
    }
    pthread_mutex_unlock(&mutex);
    return meter ? HID_UART_SUCCESS : HID_UART_DEVICE_NOT_FOUND;
}

int CsHidUart_Close(void *device)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        meter->open = 0;
    }
    return unlock_meter(meter);
}

int CsHidUart_IsOpened(void *device, int *opened)
{
    *opened = lock_meter(device) != NULL;
    pthread_mutex_unlock(&mutex);
    return HID_UART_SUCCESS;
}

int CsHidUart_SetUartEnable(void *device, int enable)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        meter->uart_enabled = enable != 0;
    }
    return unlock_meter(meter);
}

int CsHidUart_GetUartEnable(void *device, int *enable)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        *enable = meter->uart_enabled;
    }
    return unlock_meter(meter);
}

/* Hands over up to numBytesToRead bytes of the answers, and times out when there were fewer. */
int CsHidUart_Read(void *device, unsigned char *buffer, unsigned numBytesToRead, unsigned *numBytesRead)
{
    meter_t *meter = lock_meter(device);
    size_t count = 0;
    int status;
    if (meter)
    {
        count = meter->output_length < numBytesToRead ? meter->output_length : numBytesToRead;
        memcpy(buffer, meter->output, count);
        memmove(meter->output, meter->output + count, meter->output_length - count);
        meter->output_length -= count;
        *numBytesRead = (unsigned)count;
    }
    status = unlock_meter(meter);
    return (status == HID_UART_SUCCESS && count < numBytesToRead) ? HID_UART_READ_TIMED_OUT : status;
}

/* Appends to the meter's input; each line ended by CR LF is a command, answered while the UART
 * is enabled. */
int CsHidUart_Write(void *device, const unsigned char *buffer, unsigned numBytesToWrite, unsigned *numBytesWritten)
{
    meter_t *meter = lock_meter(device);
    for (unsigned i = 0; meter && i < numBytesToWrite; i++)
    {
        if (meter->input_length < sizeof meter->input - 1)
        {
            meter->input[meter->input_length++] = (char)buffer[i];
        }
        if (meter->input_length >= 2 && memcmp(meter->input + meter->input_length - 2, "\r\n", 2) == 0)
        {
            meter->input[meter->input_length - 2] = 0;
            if (meter->uart_enabled)
            {
                run_command(meter, meter->input);
            }
            meter->input_length = 0;
        }
        *numBytesWritten = i + 1;
    }
    return unlock_meter(meter);
}

int CsHidUart_FlushBuffers(void *device, int flushTransmit, int flushReceive)
{
    meter_t *meter = lock_meter(device);
    if (meter && flushTransmit)
    {
        meter->input_length = 0;
    }
    if (meter && flushReceive)
    {
        meter->output_length = 0;
    }
    return unlock_meter(meter);
}

int CsHidUart_SetTimeouts(void *device, unsigned readTimeout, unsigned writeTimeout)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        meter->read_timeout = readTimeout;
        meter->write_timeout = writeTimeout;
    }
    return unlock_meter(meter);
}

int CsHidUart_GetTimeouts(void *device, unsigned *readTimeout, unsigned *writeTimeout)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        *readTimeout = meter->read_timeout;
        *writeTimeout = meter->write_timeout;
    }
    return unlock_meter(meter);
}

int CsHidUart_SetUartConfig(void *device, unsigned baudRate, unsigned char dataBits, unsigned char parity, unsigned char stopBits, unsigned char flowControl)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        meter->baud_rate = baudRate;
        meter->data_bits = dataBits;
        meter->parity = parity;
        meter->stop_bits = stopBits;
        meter->flow_control = flowControl;
    }
    return unlock_meter(meter);
}

int CsHidUart_GetUartConfig(void *device, unsigned *baudRate, unsigned char *dataBits, unsigned char *parity, unsigned char *stopBits, unsigned char *flowControl)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        *baudRate = meter->baud_rate;
        *dataBits = meter->data_bits;
        *parity = meter->parity;
        *stopBits = meter->stop_bits;
        *flowControl = meter->flow_control;
    }
    return unlock_meter(meter);
}

/* A break, its end and a reset have nothing to act on here: they only need an open handle. */
int CsHidUart_StartBreak(void *device, unsigned char duration)
{
    (void)duration;
    return unlock_meter(lock_meter(device));
}

int CsHidUart_StopBreak(void *device)
{
    return unlock_meter(lock_meter(device));
}

int CsHidUart_Reset(void *device)
{
    return unlock_meter(lock_meter(device));
}

int CsHidUart_SetLock(void *device, unsigned short lockCode)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        meter->lock_word = lockCode;
    }
    return unlock_meter(meter);
}

int CsHidUart_GetLock(void *device, unsigned short *lockCode)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        *lockCode = meter->lock_word;
    }
    return unlock_meter(meter);
}

/* mask picks the fields to set: 0x01 VID, 0x02 PID, 0x04 power, 0x08 power mode, 0x10 release
 * version, 0x20 flush buffers (UsbMask). */
int CsHidUart_SetUsbConfig(void *device, unsigned short vid, unsigned short pid, unsigned char power, unsigned char powerMode, unsigned short releaseVersion, unsigned char flushBuffers, unsigned char mask)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        meter->vid = (mask & 0x01) ? vid : meter->vid;
        meter->pid = (mask & 0x02) ? pid : meter->pid;
        meter->power = (mask & 0x04) ? power : meter->power;
        meter->power_mode = (mask & 0x08) ? powerMode : meter->power_mode;
        meter->release_version = (mask & 0x10) ? releaseVersion : meter->release_version;
        meter->flush_buffers = (mask & 0x20) ? flushBuffers : meter->flush_buffers;
    }
    return unlock_meter(meter);
}

int CsHidUart_GetUsbConfig(void *device, unsigned short *vid, unsigned short *pid, unsigned char *power, unsigned char *powerMode, unsigned short *releaseVersion, unsigned char *flushBuffers)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        *vid = meter->vid;
        *pid = meter->pid;
        *power = meter->power;
        *powerMode = meter->power_mode;
        *releaseVersion = meter->release_version;
        *flushBuffers = meter->flush_buffers;
    }
    return unlock_meter(meter);
}

/* The descriptor strings (MANUFACTURER, PRODUCT, SERIAL): set takes the first length characters,
 * get fills the caller's buffer and its length. */
static int set_string(void *device, int which, const char *text, unsigned char length)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        snprintf(meter->strings[which], TEXT, "%.*s", (int)length, text);
    }
    return unlock_meter(meter);
}

static int get_string(void *device, int which, char *text, unsigned char *length)
{
    meter_t *meter = lock_meter(device);
    if (meter)
    {
        strcpy(text, meter->strings[which]);
        *length = (unsigned char)strlen(text);
    }
    return unlock_meter(meter);
}

int CsHidUart_SetManufacturingString(void *device, const char *text, unsigned char length)
{
    return set_string(device, MANUFACTURER, text, length);
}

int CsHidUart_GetManufacturingString(void *device, char *text, unsigned char *length)
{
    return get_string(device, MANUFACTURER, text, length);
}

int CsHidUart_SetProductString(void *device, const char *text, unsigned char length)
{
    return set_string(device, PRODUCT, text, length);
}

int CsHidUart_GetProductString(void *device, char *text, unsigned char *length)
{
    return get_string(device, PRODUCT, text, length);
}

int CsHidUart_SetSerialString(void *device, const char *text, unsigned char length)
{
    return set_string(device, SERIAL, text, length);
}

int CsHidUart_GetSerialString(void *device, char *text, unsigned char *length)
{
    return get_string(device, SERIAL, text, length);
}
