/*
 * Exception signalling that execution stopped because too many instances were created.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
    public class InstanceLimitReachedException : Exception
    {
        public InstanceLimitReachedException() : base("Limit of created instances was reached - executing is interrupted")
        {
        }
    }
}
