/*
 * Contract for an object exposing one parameterless action to run.
 */
namespace MEFEditor.Globals
{
    public interface IActionable
    {
        void RunAction();
    }
}
