/*
 * Describes a failed request: error text plus response body or timeout message.
 */
namespace Jalnera.Framework.Tools{
    public class RequesetErrorInfo{
        public string errorDecs;
        public string errorContent;
    }
    
}
