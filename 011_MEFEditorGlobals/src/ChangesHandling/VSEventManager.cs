using System;

namespace MEFEditor.Globals.ChangesHandling
{
    /// <summary>
    /// State of the IDE and of the type system, for the workspace. Changes are handled as Visual Studio
    /// reports them (ElementEventManager), so nothing waits, nothing locks, and only Flush raises a state.
    /// </summary>
    public static class VSEventManager
    {
        public static event Action TypeSystemProceeding, ComponentsProceeding, ComponentsFinished, Locked, TypeSystemStopped, SolutionChange;

        public static bool IsSolutionLoaded
        {
            get { return true; }
        }

        public static bool IsLocked
        {
            get { return false; }
        }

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

        public static void StartTypeSystem()
        {
            Flush();
        }
    }
}
