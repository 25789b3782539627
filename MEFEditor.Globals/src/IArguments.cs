/*
 * Contract for a call's arguments, addressed by position: typed or instance reads that report
 * success, writing strips before, after and inside them, removal references, and marking an
 * argument optional.
 */
namespace MEFEditor.Globals
{
    public interface IArguments
    {
        RemovingReference ReturnRemovingReference { get; }
        int Count { get; }
        bool TryGet<T>(int argPos, out T arg);
        bool TryGetInstance(int argPos, out IInstance arg);
        IWritingStrip GetWritingStrip(int argPos);
        RemovingReference GetRemovingReference(int argPos);
        IWritingStrip BeforeWritingStrip();
        IWritingStrip AfterWritingStrip();
        void SetAsOptional(int argPos);
        IFuncCall Call { get; }
    }
}
