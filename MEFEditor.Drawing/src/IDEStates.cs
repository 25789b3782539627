namespace MEFEditor.Drawing {
    /// <summary>
    /// State of the IDE that decides what the workspace shows; the first one is the initial state.
    /// </summary>
    internal enum IDEStates {
        active,
        compWaiting,
        locked,
        typeSystWaiting,
        typeSystStopped,
        inactive
    }
}
