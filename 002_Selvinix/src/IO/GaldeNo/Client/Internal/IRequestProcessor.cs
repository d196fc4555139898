namespace Selvinix.IO.GaldeNo.Client.Internal
{
    /// <summary>
    /// Queues requests onto a transport and holds the interceptors that see them.
    /// </summary>
    internal interface IRequestProcessor : IRequestTransport, IInterceptor
    {
    }
}
