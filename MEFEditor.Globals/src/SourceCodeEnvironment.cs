/*
 * Exposes paths of the first project in the open Visual Studio solution, through a DTE2 object
 * that SetDTE must store before either property is read.
 */
using EnvDTE80;

namespace MEFEditor.Globals
{
    public static class SourceCodeEnvironment
    {
        private static DTE2 _dte2;
        public static void SetDTE(DTE2 dte2)
        {
            _dte2 = dte2;
        }


        public static string CurrentProjectPath 
        {
            get
            {
                // Projects.Item is 1-based, so this picks the solution's first project.
                EnvDTE.Project proj = _dte2.Solution.Projects.Item(1);
                var outputPath = proj.ConfigurationManager.ActiveConfiguration.Properties.Item("OutputPath").Value.ToString();

                return System.IO.Path.GetDirectoryName(proj.FullName);
            }
        }

        public static string CurrentOutputPath
        {
            get
            {
                EnvDTE.Project proj = _dte2.Solution.Projects.Item(1);
                var outputPath = proj.ConfigurationManager.ActiveConfiguration.Properties.Item("OutputPath").Value.ToString();
                var projectDirectory = System.IO.Path.GetDirectoryName(proj.FullName);
                // Joins the OutputPath of the active configuration onto the project folder; for
                // example, folder App with OutputPath bin\Debug\ gives App\bin\Debug\.
                return System.IO.Path.Combine(projectDirectory, outputPath); 
            }
        }
    }
}
