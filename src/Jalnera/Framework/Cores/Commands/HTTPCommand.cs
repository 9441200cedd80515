/*
 * Turns an HTTPNotice into a sent HTTP request: a pooled HTTPRequest is re-initialised with the
 * notice's URL and method, given the notice's form data, and sent with the notice passed along.
 */
namespace Jalnera.Framework.Cores.Commands
{
    using Notices;
    using ObjectPool;
    using Tools;

    public class HTTPCommand : Command
    {
        public const int SUB_SEND_HTTP_REQUEST = 0;

        public override int Name { get { return CoreConsts.COMMAND_HTTP; } }

        public override void Execute(Interfaces.ICommandParam param)
        {
            base.Execute(param);

            switch(param.SubCommand)
            {
                case SUB_SEND_HTTP_REQUEST:
                    SendHTTPRequest(param as HTTPNotice);
                break;
            }
        }

        public void SendHTTPRequest(HTTPNotice param)
        {
            HTTPRequest httpRequest                         = Pooling<HTTPRequest>.From();
            // Reinit runs before anything else because an object taken from the pool may still
            // carry a previous request's URL and method.
            httpRequest.Reinit(param.URL, param.RequestMethod);
            httpRequest.FormData                            = param.FormData;
            httpRequest.Send(param);
        }

    }
}
