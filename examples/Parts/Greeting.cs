/*
 * Exports the Greeting class under the contract name "Greeting", with a Text field.
 */
using System.ComponentModel.Composition;

namespace Example.Parts
{
    [Export("Greeting")]
    public class Greeting
    {
        public string Text = "Hello";
    }
}
