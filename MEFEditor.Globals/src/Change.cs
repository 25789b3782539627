/*
 * Pairs an element from the Visual Studio code model with the kind of change it underwent. Both
 * values are fixed when the object is constructed.
 */
namespace MEFEditor.Globals
{
    /// <summary>
    /// Reprezentuje fyzickou zmenu ve zdrojovem kodu
    /// </summary>
    public class Change
    {
        public EnvDTE.CodeElement Element { get; private set; }

        public ChangeType ChangeType { get; private set; }

        public Change(EnvDTE.CodeElement element, ChangeType changeType)
        {
            Element = element;
            ChangeType = changeType;
        }
    }
}
