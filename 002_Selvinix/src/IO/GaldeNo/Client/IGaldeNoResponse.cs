/*
 * A received packet plus its round-trip time and originating request.
 */
namespace Selvinix.IO.GaldeNo.Client
{
    internal interface IGaldeNoResponse :
        IGaldeNoPacket
    {
        long RoundTripTime { get; }
        IGaldeNoRequest Request { get; }
    }
}
