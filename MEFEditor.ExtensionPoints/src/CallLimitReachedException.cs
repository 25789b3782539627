/*
 * Exception signalling that execution stopped because the allowed number of calls ran out; its
 * message is fixed.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
    public class CallLimitReachedException : Exception
    {
        public CallLimitReachedException() : base("Limit of calls was reached - executing is interrupted")
        {
        }
    }
}
