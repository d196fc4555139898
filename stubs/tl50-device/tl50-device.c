/* Stand-in for the signal light itself (a device, not here): serves the light's serial protocol
 * on a pseudo-terminal whose slave side is linked at PATH, until killed, and prints one line per
 * frame to stdout: "rx CC DD ..." for a frame received, "tx CC DD ..." for its reply.
 * usage: tl50-device PATH */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

#include "../tl50-frame.h"

/* A block of settings: its read and write commands, its length and its bytes (0 by default). */
struct block {
    unsigned char read, write, length;
    unsigned char data[31];
};

static struct block blocks[] = {
    {0x87, 0xC7, 1, {0}},  /* operation mode */
    {0x81, 0xC1, 31, {0}}, /* process data */
    {0x84, 0xC4, 3, {0}},  /* custom colour 1 */
    {0x85, 0xC5, 3, {0}},  /* custom colour 2 */
    {0x86, 0xC6, 4, {0}},  /* other options */
    {0x90, 0xB0, 10, {0}}, {0x91, 0xB1, 10, {0}}, {0x92, 0xB2, 10, {0}}, {0x93, 0xB3, 10, {0}},
    {0x94, 0xB4, 10, {0}}, {0x95, 0xB5, 10, {0}}, {0x96, 0xB6, 10, {0}}, {0x97, 0xB7, 10, {0}},
    {0x98, 0xB8, 10, {0}}, {0x99, 0xB9, 10, {0}}, /* simple segment parameters 0..9 */
    {0x9A, 0xBA, 22, {0}}, /* level parameters */
};
#define BLOCK_COUNT (sizeof blocks / sizeof blocks[0])

static void print_frame(const char *direction, unsigned char command,
                        const unsigned char *data, size_t len)
{
    printf("%s %02X", direction, command);
    for (size_t i = 0; i < len; i++)
        printf(" %02X", data[i]);
    printf("\n");
    fflush(stdout);
}

/* Answers one frame; returns the reply's data length. */
static size_t answer(unsigned char command, const unsigned char *data, size_t len,
                     unsigned char *reply)
{
    reply[0] = TL50_NACK;
    if (command == TL50_DISCOVERY || command == 0x3A) {
        if (command == 0x3A)
            for (size_t b = 0; b < BLOCK_COUNT; b++)
                memset(blocks[b].data, 0, sizeof blocks[b].data);
        reply[0] = TL50_ACK;
        return 1;
    }
    for (size_t b = 0; b < BLOCK_COUNT; b++) {
        if (command == blocks[b].read) {
            memcpy(reply, blocks[b].data, blocks[b].length);
            return blocks[b].length;
        }
        if (command == blocks[b].write) {
            if (len == blocks[b].length) {
                memcpy(blocks[b].data, data, len);
                reply[0] = TL50_ACK;
            }
            return 1;
        }
    }
    return 1;
}

int main(int argc, char **argv)
{
    if (argc != 2) {
        fprintf(stderr, "usage: %s PATH\n", argv[0]);
        return 2;
    }
    int master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0) {
        perror("pseudo-terminal");
        return 1;
    }
    const char *slave_name = ptsname(master);
    /* The slave stays open here, so the master keeps working while no caller has it open. */
    int slave = open(slave_name, O_RDWR | O_NOCTTY);
    struct termios tio;
    if (slave < 0 || tcgetattr(slave, &tio) != 0) {
        perror(slave_name);
        return 1;
    }
    cfmakeraw(&tio);
    cfsetspeed(&tio, B19200);
    tcsetattr(slave, TCSANOW, &tio);
    unlink(argv[1]);
    if (symlink(slave_name, argv[1]) != 0) {
        perror(argv[1]);
        return 1;
    }

    unsigned char buf[1024], out[TL50_HEADER + TL50_MAX_DATA + 2], reply[TL50_MAX_DATA];
    size_t have = 0;
    for (;;) {
        ssize_t got = read(master, buf + have, sizeof buf - have);
        if (got < 0 && (errno == EINTR || errno == EIO))
            continue;
        if (got <= 0) {
            perror("read");
            return 1;
        }
        have += (size_t)got;
        for (;;) {
            size_t skip = 0;
            while (skip < have && buf[skip] != TL50_SOH)
                skip++;
            memmove(buf, buf + skip, have - skip);
            have -= skip;
            if (have < TL50_HEADER)
                break;
            size_t len = buf[3] | (size_t)buf[4] << 8;
            if (len > TL50_MAX_DATA) {
                /* No frame of the light is this long: hunt for the next start byte. */
                memmove(buf, buf + 1, --have);
                continue;
            }
            size_t total = TL50_HEADER + len + 2;
            if (have < total)
                break;
            const unsigned char *data = buf + TL50_HEADER;
            unsigned short sum = data[len] | (unsigned short)(data[len + 1] << 8);
            print_frame("rx", buf[2], data, len);
            if (sum == tl50_checksum(buf, TL50_HEADER + len) &&
                (buf[1] == TL50_ADDRESS || buf[1] == TL50_BROADCAST)) {
                size_t reply_len = answer(buf[2], data, len, reply);
                size_t n = tl50_frame(out, TL50_ADDRESS, buf[2], reply, reply_len);
                print_frame("tx", buf[2], reply, reply_len);
                if (write(master, out, n) != (ssize_t)n)
                    perror("write");
            }
            memmove(buf, buf + total, have - total);
            have -= total;
        }
    }
}
