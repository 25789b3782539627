namespace MEFEditor
{
    /// <summary>
    /// Texts of the package.
    /// </summary>
    internal static class Resources
    {
        public const string ToolWindowTitle = "MEF Editor";
    }
}
