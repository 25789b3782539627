/*
 * Declares an interpreting connector class whose body is empty.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting
{
    class InterpretingConnector : IInterpretingConnector
    {
        #region IInterpretingConnector Members
        #endregion
    }
}
