/*
 * Outcome of an HTTP request: it completed, it failed, or it was aborted.
 */
namespace Lanvafen.Http
{
    public enum HTTPStatus
    {
        OK = 0,
        Error = 1,
        Abort = 2,
    }
}
