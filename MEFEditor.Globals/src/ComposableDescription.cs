/*
 * Immutable name and value pair, set once in the constructor, used to describe a composable.
 */
namespace MEFEditor.Globals
{
    public class ComposableDescription
    {
        public string Name { get; private set; }
        public string Value { get; private set; }

        public ComposableDescription(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
