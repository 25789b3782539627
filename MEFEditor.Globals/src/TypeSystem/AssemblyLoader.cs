/*
 * Loads assemblies by file path, by solution project, or by project reference. Each load goes
 * through DataCache, keyed by the path string or by the Project object, so loading the same key
 * again returns the cached instance. A newly built assembly is registered together with its
 * Dependencies.
 */
using System;
using EnvDTE;
using EnvDTE80;
using MEFEditor.Globals.TypeSystem.MSIL;
using MEFEditor.Globals.TypeSystem.Internals;
using VSLangProj;
using MEFEditor.Globals.CacheSystem;

namespace MEFEditor.Globals.TypeSystem
{
    public static class AssemblyLoader
    {
        internal static IInternalAssembly LoadAssembly(string assemblyPath, bool componentTest, bool dirty)
        {
            // The cache key is the path; an entry that is not an IInternalAssembly counts as a
            // miss, and the assembly is then rebuilt and registered again.
            var cached = DataCache.GetCached(assemblyPath) as IInternalAssembly;
            if (cached != null)
                return cached;
            else
            {
                // The flags take effect only when the assembly is built here; on a cache hit the
                // instance made by the first load is returned, whatever flags were passed this
                // time.
                var assembly = new MSILAssembly(assemblyPath, componentTest, dirty);
                registerAssembly(assemblyPath, assembly);
                return assembly;
            }
        }
        internal static UsrProject LoadAssembly(Project project)
        {
            // The Project object itself is the cache key, so each project is loaded into at most
            // one cached UsrProject.
            var cached = getCachedAssembly(project) as UsrProject;
            if (cached != null)
                return cached;
            else
            {
                var assembly = new UsrProject(project);
                registerAssembly(project, assembly);
                return assembly;
            }
        }

        /// <summary>
        /// A reference to a project in the solution loads from the live code model. Any other
        /// reference loads from its file path with componentTest and dirty true; a file that cannot
        /// be read gives null.
        /// </summary>
        internal static IInternalAssembly LoadAssembly(Reference reference)
        {
            IInternalAssembly res = null;
            if (reference.SourceProject != null)
                res = LoadAssembly(reference.SourceProject);
            else
                try { res = LoadAssembly(reference.Path, true, true); }
                catch (Exception) { }
            return res;
        }
        static IInternalAssembly getCachedAssembly(object assemblyID)
        {
            return DataCache.GetCached(assemblyID) as IInternalAssembly;
        }
        static void registerAssembly(object assemblyID, IInternalAssembly assembly)
        {
            // The assembly's Dependencies are given to the cache together with the entry.
            DataCache.Cache(assemblyID, assembly, assembly.Dependencies);
        }
    }
}
