/*
 * Class-based middleware that handles a context and may call next.
 */
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Host
{   
    internal interface IMiddleware
    {
        Task Invoke(IGaldeNoContext context, RequestDelegate next);
    }
}
