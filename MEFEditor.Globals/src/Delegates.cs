/*
 * Shared delegates: an object test, a code element notification and a string value rewrite.
 */
namespace MEFEditor.Globals
{
    public delegate bool Condition(object arg);
    public delegate void OnNotification(EnvDTE.CodeElement element);
    public delegate string ValueProvider(string oldValue);
}
