namespace MEFEditor
{
    class Program
    {
        /// <summary>
        /// Main has an empty body, so the program exits at once and ignores its arguments.
        /// </summary>
        static void Main(string[] args)
        {
        }
    }
}
