/*
 * Result codes of the device library calls: 0 means success, and every failure code is negative.
 */
namespace Tl50UsbDotNet
{
    public enum CommReturnValue : int
    {
        SUCCESS = 0,
        FAILED_PORT_NOT_FOUND = -1,
        FAILED_PORT_OPEN = -2,
        FAILED_WRITE = -3,
        FAILED_READ = -4,
        FAILED_CHECKSUM = -5,
        FAIL_WITH_NACK = -6,
        FAILED_NO_INIT = -7,
    }
}
