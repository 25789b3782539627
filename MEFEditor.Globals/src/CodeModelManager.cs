/*
 * Connects the editor's code model to the type system. Projects are registered with their
 * UsrProject first; then each added code element is walked down to its classes and interfaces, and
 * each of those gets a TypeTicket in its project. A ticket holds a TypeLoader whose delegate
 * builds the class or interface definition only when the loader calls it. Each registration also
 * puts a Life dependency on the element into DependencyManager under one shared key, and the
 * dependency's callback invalidates the ticket by its raw name. An element whose FullName can't be
 * read, or whose project was never registered, is logged and skipped.
 */
using EnvDTE;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.DependencyHandling;
using MEFEditor.Globals.TypeSystem;
using MEFEditor.Globals.TypeSystem.UsrDefinitions;
using System;
using System.Collections.Generic;

namespace MEFEditor.Globals
{
    /// <summary>
    /// trida obsluhuje primy pristup k editoru,
    /// propojuje prostredi se systemem typu
    /// </summary>
    internal static class CodeModelManager
    {
        /// <summary>
        /// Filled only by OnAdd(Project, UsrProject); GetProject returns null for any project not
        /// added here.
        /// </summary>
        static Dictionary<Project, UsrProject> _projects = new Dictionary<Project, UsrProject>();
        /// <summary>
        /// One private object that serves as the owner key for every dependency this class adds to
        /// DependencyManager.
        /// </summary>
        static object _depManagerKey = new object();

        internal static UsrProject GetProject(Project project)
        {
            if (!_projects.ContainsKey(project))
                return null;
            return _projects[project];
        }

        internal static UsrProject GetProject(CodeElement element)
        {
            return GetProject(element.ProjectItem.ContainingProject);
        } 

        public static void OnAdd(CodeElement element)
        {
            //nema smysl hledat pres els a funkce, staci to dostat zde
            if (element == null)
                throw new ArgumentNullException("element cannot be null");

            // Classes and interfaces are handled directly. Any other element, such as a namespace,
            // is recursed into through its Children, so passing an outer element reaches the types
            // declared inside it.
            if (element is CodeClass2) //je trida
                onClassAdd(element as CodeClass2);
            else if (element is CodeInterface2) //je interface
                onInterfaceAdd(element as CodeInterface2);
            else //potomci nemohou byt typy - v c# musi byt typa jmenny prostor
                foreach (CodeElement child in element.Children)
                    OnAdd(child);
        }


        public static void OnAdd(Project project, UsrProject usrProject)
        {
            // Dictionary.Add throws if the same Project is registered twice.
            _projects.Add(project, usrProject);
        }


        private static void onClassAdd(CodeClass2 cls)
        {
            string fullname;
            // Reading FullName from the code model can throw; such an element is logged as a
            // warning and ignored rather than aborting the add.
            try { fullname = cls.FullName; }
            catch
            {
                Log.Warning("adding class failed on reading its FullName");
                return;
            }
            UsrProject project = GetProject(cls.ProjectItem.ContainingProject);
            if (project == null)
            {
                Log.Error("project wasnt found for added class {0}", fullname);
                return;
            }
            // The component flag is computed once here and passed both to the deferred definition
            // and to SetTicket.
            bool isComponent = ComponentTools.IsComponent(cls);
            TypeTicket ticket = getTicket(project, cls, fullname, isComponent);

            registerTicket(project, cls, ticket, isComponent);
        }


        private static void onInterfaceAdd(CodeInterface2 intf)
        {
            string fullname;
            try { fullname = intf.FullName; }
            catch
            {
                Log.Warning("adding interface failed on reading its FullName");
                return;
            }
            UsrProject project = GetProject(intf.ProjectItem.ContainingProject);
            if (project == null)
            {
                Log.Error("project wasnt found for added interface {0}", fullname);
                return;
            }
            TypeTicket ticket = getTicket(project, intf, fullname, false);

            registerTicket(project, intf, ticket, false);
        }


        private static void onAttributeChange(CodeAttribute2 atr)
        {

            CodeClass2 cls;
            try { cls = atr.GetContainingClass(); }
            catch
            {
                Log.Warning("proceeding atribute failed on reading its parent");
                return;
            }
            if (cls == null)
                return;

            throw new NotImplementedException("musi se otestovat zda doslo ke zmene na komponente");
        }


        private static void registerTicket(UsrProject project, object element, TypeTicket ticket, bool isComponent)
        {
            string desc = string.Format("Ticket {0} invalidator", ticket.Rawname);

            IDependency dep = DependencyManager.CreateDependency(desc, DependencyType.Life, element);

            // The closure captures this project and the raw name, so when the dependency ends, the
            // ticket is invalidated in the project where it was set.
            DependencyManager.Add(_depManagerKey, ()=> unRegisterTicket(project, ticket.Rawname), dep);

            project.SetTicket(ticket, isComponent);
        }


        private static void unRegisterTicket(UsrProject project, string rawname)
        {
            project.InvalidateTicket(rawname);
        }


        private static TypeTicket getTicket(UsrProject project, object element, string rawname, bool isComponent)
        {
            // The lambda only captures its arguments; the definition object is created when the
            // loader invokes it, not at registration time.
            TypeLoader loader = new TypeLoader(()=>getDefinition(project, element, rawname, isComponent));
            return new TypeTicket(rawname, loader);
        }



        private static ITypeDefinition getDefinition(UsrProject project, object element, string rawName, bool isComponent)
        {
            ITypeDefinition def;

            // Anything that is not a CodeClass2 is cast to CodeInterface2; the only callers pass a
            // CodeClass2 from onClassAdd or a CodeInterface2 from onInterfaceAdd.
            if (element is CodeClass2)
                def = new UsrClassTypeDefinition(rawName, element as CodeClass2, isComponent);
            else //is CodeInterface2
                def = new UsrInterfaceTypeDefinition(rawName, element as CodeInterface2);

            return def;
        }
    }
}
