using System;

namespace MEFEditor.Globals.ChangesHandling
{
    /// <summary>
    /// State of the IDE and of the type system, for the workspace. Changes are handled as Visual Studio
    /// reports them (ElementEventManager), so nothing waits: the workspace is locked while Services
    /// writes edits, and Flush tells the state after them.
    /// </summary>
    public static class VSEventManager
    {
        public static event Action TypeSystemProceeding, ComponentsProceeding, ComponentsFinished, Locked, TypeSystemStopped, SolutionChange;

        /// <summary>
        /// Set while Services has a solution loaded.
        /// </summary>
        public static bool IsSolutionLoaded { get; private set; }

        /// <summary>
        /// True while Services writes the edits of an editation into the source.
        /// </summary>
        public static bool IsLocked { get; private set; }

        public static string TypeSystemStoppedDescription
        {
            get { return Services.TerminationError == null ? null : Services.TerminationError.Message; }
        }

        /// <summary>
        /// Reports the type system stopped when Services terminated, else the components finished.
        /// </summary>
        public static void Flush()
        {
            var state = Services.TerminationError == null ? ComponentsFinished : TypeSystemStopped;
            if (state != null)
                state();
        }

        /// <summary>
        /// Reports a solution loaded, then the state after it, or a solution closed.
        /// </summary>
        internal static void SolutionLoaded(bool loaded)
        {
            IsSolutionLoaded = loaded;
            if (SolutionChange != null)
                SolutionChange();
            if (loaded)
                Flush();
        }

        /// <summary>
        /// Reports the type system loading projects, else the components being registered.
        /// </summary>
        internal static void Proceeding(bool typeSystem)
        {
            var state = typeSystem ? TypeSystemProceeding : ComponentsProceeding;
            if (state != null)
                state();
        }

        internal static void Lock(bool locked)
        {
            IsLocked = locked;
            if (locked && Locked != null)
                Locked();
        }

        public static void StartTypeSystem()
        {
            Flush();
        }
    }
}
