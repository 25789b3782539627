using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using MEFEditor;

namespace Example
{
    public class Program
    {
        /// <summary>
        /// Builds a container from a type catalog and a directory catalog over the parts DLL.
        /// </summary>
        [CompositionPoint]
        public void Compose()
        {
            var types = new TypeCatalog(typeof(Printer));
            var directory = new DirectoryCatalog("Extensions");
            var catalog = new AggregateCatalog();
            catalog.Catalogs.Add(types);
            catalog.Catalogs.Add(directory);
            var container = new CompositionContainer(catalog);
            var printer = new Printer("console");
            container.ComposeParts(printer);
        }

        public static void Main()
        {
            new Program().Compose();
        }
    }
}
