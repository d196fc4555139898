/* Stand-in code shared by the light stand-in (tl50-device) and the driver library stand-in
 * (Tl50UsbLibrary): the light's serial frame, as 002_Selvinix's client writes and reads it.
 * frame: 0xF4, address, command, data length (little-endian ushort), data, checksum
 * (little-endian ushort) = one's complement of the 16-bit wrapping sum of every byte before it. */
#ifndef TL50_FRAME_H
#define TL50_FRAME_H

#include <stddef.h>

#define TL50_SOH 0xF4
#define TL50_ADDRESS 0x41
#define TL50_BROADCAST 0x2A
#define TL50_DISCOVERY 0x3E
#define TL50_ACK 0x06
#define TL50_NACK 0x15
#define TL50_HEADER 5
#define TL50_MAX_DATA 64

static unsigned short tl50_checksum(const unsigned char *bytes, size_t count)
{
    unsigned short sum = 0;
    for (size_t i = 0; i < count; i++)
        sum += bytes[i];
    return (unsigned short)~sum;
}

/* Writes a whole frame into out (room for TL50_HEADER + len + 2 bytes); returns its length. */
static size_t tl50_frame(unsigned char *out, unsigned char address, unsigned char command,
                         const unsigned char *data, size_t len)
{
    size_t n = 0;
    out[n++] = TL50_SOH;
    out[n++] = address;
    out[n++] = command;
    out[n++] = (unsigned char)(len & 0xFF);
    out[n++] = (unsigned char)(len >> 8);
    for (size_t i = 0; i < len; i++)
        out[n++] = data[i];
    unsigned short sum = tl50_checksum(out, n);
    out[n++] = (unsigned char)(sum & 0xFF);
    out[n++] = (unsigned char)(sum >> 8);
    return n;
}

#endif
