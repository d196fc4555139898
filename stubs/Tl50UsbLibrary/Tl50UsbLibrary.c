/* Stand-in for the light's native driver library Tl50UsbLibraryx64.dll (not here): an ELF shared
 * object under that Windows file name, exporting (cdecl) the functions that 003_ExampleUSBTL50's
 * Form1 imports and 001_Tl50UsbDotNet's Module1 declares. It does the driver's work against the
 * light on a serial port: port N is the file COM<N> in the folder named by TL50_COM_DIR (the
 * current folder when unset). */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#include "../tl50-frame.h"

enum {
    SUCCESS = 0,
    FAILED_PORT_NOT_FOUND = -1,
    FAILED_PORT_OPEN = -2,
    FAILED_WRITE = -3,
    FAILED_READ = -4,
    FAILED_CHECKSUM = -5,
    FAIL_WITH_NACK = -6,
    FAILED_NO_INIT = -7,
};

#define PROCESS_DATA_LENGTH 31
#define AUDIBLE_BYTE 30

static int port = -1;

static long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000L + ts.tv_nsec / 1000000L;
}

/* Reads exactly count bytes before the deadline; returns 0, or FAILED_READ. */
static int read_until(unsigned char *out, size_t count, long deadline)
{
    size_t have = 0;
    while (have < count) {
        long left = deadline - now_ms();
        struct pollfd pfd = {port, POLLIN, 0};
        if (left <= 0)
            return FAILED_READ;
        /* The host runtime's signals (a garbage collector's, a child's exit) interrupt waits. */
        int ready = poll(&pfd, 1, (int)left);
        if (ready < 0 && errno == EINTR)
            continue;
        if (ready <= 0)
            return FAILED_READ;
        ssize_t got = read(port, out + have, count - have);
        if (got < 0 && errno == EINTR)
            continue;
        if (got <= 0)
            return FAILED_READ;
        have += (size_t)got;
    }
    return SUCCESS;
}

/* Sends one frame and reads the whole reply within one second; the reply's data goes to
 * reply (room for TL50_MAX_DATA bytes) and its length to *reply_len. FAILED_NO_INIT while no
 * port is open. */
static int exchange(unsigned char address, unsigned char command, const unsigned char *data,
                    size_t len, unsigned char *reply, size_t *reply_len)
{
    if (port < 0)
        return FAILED_NO_INIT;
    unsigned char frame[TL50_HEADER + TL50_MAX_DATA + 2];
    size_t n = tl50_frame(frame, address, command, data, len);
    tcflush(port, TCIFLUSH);
    ssize_t written;
    while ((written = write(port, frame, n)) < 0 && errno == EINTR)
        ;
    if (written != (ssize_t)n)
        return FAILED_WRITE;

    long deadline = now_ms() + 1000;
    do {
        if (read_until(frame, 1, deadline) != SUCCESS)
            return FAILED_READ;
    } while (frame[0] != TL50_SOH);
    if (read_until(frame + 1, TL50_HEADER - 1, deadline) != SUCCESS)
        return FAILED_READ;
    size_t length = frame[3] | (size_t)frame[4] << 8;
    if (length > TL50_MAX_DATA || read_until(frame + TL50_HEADER, length + 2, deadline) != SUCCESS)
        return FAILED_READ;
    unsigned short sum = frame[TL50_HEADER + length] | (unsigned short)(frame[TL50_HEADER + length + 1] << 8);
    if (sum != tl50_checksum(frame, TL50_HEADER + length))
        return FAILED_CHECKSUM;
    if (length == 1 && frame[TL50_HEADER] == TL50_NACK)
        return FAIL_WITH_NACK;
    memcpy(reply, frame + TL50_HEADER, length);
    *reply_len = length;
    return SUCCESS;
}

static int write_block(unsigned char command, const unsigned char *data, size_t len)
{
    unsigned char reply[TL50_MAX_DATA];
    size_t reply_len = 0;
    int result = exchange(TL50_ADDRESS, command, data, len, reply, &reply_len);
    if (result == SUCCESS && (reply_len != 1 || reply[0] != TL50_ACK))
        return FAILED_READ;
    return result;
}

static int read_block(unsigned char command, unsigned char *data, size_t len)
{
    unsigned char reply[TL50_MAX_DATA];
    size_t reply_len = 0;
    int result = exchange(TL50_ADDRESS, command, NULL, 0, reply, &reply_len);
    if (result == SUCCESS && reply_len != len)
        return FAILED_READ;
    if (result == SUCCESS)
        memcpy(data, reply, len);
    return result;
}

int Deinit(void)
{
    if (port < 0)
        return FAILED_NO_INIT;
    close(port);
    port = -1;
    return SUCCESS;
}

int InitByPort(int number)
{
    char path[4096];
    const char *dir = getenv("TL50_COM_DIR");
    snprintf(path, sizeof path, "%s/COM%d", dir && *dir ? dir : ".", number);
    if (access(path, F_OK) != 0)
        return FAILED_PORT_NOT_FOUND;
    if (port >= 0)
        Deinit();
    port = open(path, O_RDWR | O_NOCTTY);
    struct termios tio;
    if (port < 0 || tcgetattr(port, &tio) != 0) {
        if (port >= 0)
            Deinit();
        return FAILED_PORT_OPEN;
    }
    cfmakeraw(&tio);
    cfsetspeed(&tio, B19200);
    tio.c_cflag = (tio.c_cflag & ~(CSIZE | PARENB | CSTOPB)) | CS8 | CLOCAL | CREAD;
    tcsetattr(port, TCSANOW, &tio);

    unsigned char reply[TL50_MAX_DATA];
    size_t reply_len = 0;
    if (exchange(TL50_BROADCAST, TL50_DISCOVERY, NULL, 0, reply, &reply_len) != SUCCESS) {
        Deinit();
        return FAILED_PORT_NOT_FOUND;
    }
    return number;
}

int Init(void)
{
    for (int number = 1; number <= 255; number++) {
        int result = InitByPort(number);
        if (result > 0)
            return result;
    }
    return FAILED_PORT_NOT_FOUND;
}

unsigned short GetDllVersion(void)
{
    return 0x0100;
}

static int read_process_data(unsigned char *data)
{
    return read_block(0x81, data, PROCESS_DATA_LENGTH);
}

/* Writes operation mode 1 (advanced), then the whole process data block. */
static int write_process_data(const unsigned char *data)
{
    const unsigned char mode = 1;
    int result = write_block(0xC7, &mode, 1);
    return result != SUCCESS ? result : write_block(0xC1, data, PROCESS_DATA_LENGTH);
}

/* Sets the three bytes of the addressed segment (0..9, -1 = all) to (bytes & keep) | set. */
static int set_segments(int segment, const unsigned char *set, const unsigned char *keep)
{
    unsigned char data[PROCESS_DATA_LENGTH];
    if (port >= 0 && (segment < -1 || segment > 9))
        return FAILED_WRITE;
    int result = read_process_data(data);
    if (result != SUCCESS)
        return result;
    for (int s = 0; s < 10; s++)
        if (segment == -1 || segment == s)
            for (int i = 0; i < 3; i++)
                data[3 * s + i] = (unsigned char)((data[3 * s + i] & keep[i]) | set[i]);
    return write_process_data(data);
}

static const unsigned char replace_all[3] = {0, 0, 0};

/* Steady animation, color1 = color, high intensity; the rest of the segment stays. */
int SetSegmentSolid(int segment, int color)
{
    const unsigned char set[3] = {(unsigned char)(color & 0x0F), 1, 0};
    const unsigned char keep[3] = {0, 0xF8, 0xFF};
    return set_segments(segment, set, keep);
}

/* Animation off; the rest of the segment stays. */
int SetSegmentOff(int segment)
{
    const unsigned char set[3] = {0, 0, 0};
    const unsigned char keep[3] = {0xFF, 0xF8, 0xFF};
    return set_segments(segment, set, keep);
}

int SetSegment(int segment, int animation, int color1, int intensity1, int speed, int pattern,
               int color2, int intensity2, int direction)
{
    const unsigned char set[3] = {
        (unsigned char)(color1 | intensity1 << 4),
        (unsigned char)(animation | speed << 3 | pattern << 5),
        (unsigned char)(color2 | intensity2 << 4 | direction << 7),
    };
    return set_segments(segment, set, replace_all);
}

int SetSegmentAdvanced(int segment, const unsigned char *data)
{
    return set_segments(segment, data, replace_all);
}

int SetAudible(int audible)
{
    unsigned char data[PROCESS_DATA_LENGTH];
    int result = read_process_data(data);
    if (result != SUCCESS)
        return result;
    data[AUDIBLE_BYTE] = (unsigned char)audible;
    return write_process_data(data);
}

static int write_custom_color(unsigned char command, unsigned char red, unsigned char green,
                              unsigned char blue)
{
    const unsigned char data[3] = {red, green, blue};
    return write_block(command, data, 3);
}

int SetCustomColor1(unsigned char red, unsigned char green, unsigned char blue)
{
    return write_custom_color(0xC4, red, green, blue);
}

int SetCustomColor2(unsigned char red, unsigned char green, unsigned char blue)
{
    return write_custom_color(0xC5, red, green, blue);
}

/* Reads the other options block (intensity %, flash rate dHz, ...), changes one byte, writes it. */
static int set_other_option(int index, int value)
{
    unsigned char data[4];
    int result = read_block(0x86, data, sizeof data);
    if (result != SUCCESS)
        return result;
    data[index] = (unsigned char)value;
    return write_block(0xC6, data, sizeof data);
}

int SetCustomIntensity(int percent)
{
    return set_other_option(0, percent);
}

int SetCustomSpeed(int dHz)
{
    return set_other_option(1, dHz);
}
