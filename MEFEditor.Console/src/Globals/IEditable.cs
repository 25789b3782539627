/*
 * Lets editable objects form a tree by exposing their children as an array.
 */
namespace MEFEditor.Globals
{
    public interface IEditable
    {
        IEditable[] Children
        {
            get;
        }
    }
}
