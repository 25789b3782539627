using System.ComponentModel.Composition;

namespace Example
{
    /// <summary>
    /// Prints the greeting that the parts DLL exports; nothing exports its logger.
    /// </summary>
    [Export]
    public class Printer
    {
        [Import("Greeting")]
        public object Greeting;

        [Import("Logger")]
        public object Logger;

        public string Target;

        public Printer(string target)
        {
            Target = target;
        }
    }
}
