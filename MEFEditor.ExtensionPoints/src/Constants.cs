using System;

namespace MEFEditor.ExtensionPoints
{
    public static class Constants
    {
        public const string DataField_Value = ".mefeditor.value-dataField",
                            DataField_WrappedValue = ".mefeditor.wrappedValue-dataField",
                            DataField_ProxyProtocol = ".mefeditor.proxyProtocol-dataField",

                            // Data of the MEF instances: List<IInstance> of what a catalog, container or batch
                            // holds; Tuple<IInstance, IExport, IInstance, IImport>[] of the joins (exporting
                            // instance, export, importing instance, import) and Tuple<IInstance, IImport>[] of
                            // the imports left unsatisfied or ambiguous, on a container; strings of a
                            // directory catalog's path and search pattern.
                            DataField_Children = ".mefeditor.children-dataField",
                            DataField_Joins = ".mefeditor.joins-dataField",
                            DataField_UnsatisfiedImports = ".mefeditor.unsatisfiedImports-dataField",
                            DataField_AmbiguousImports = ".mefeditor.ambiguousImports-dataField",
                            DataField_Path = ".mefeditor.path-dataField",
                            DataField_Pattern = ".mefeditor.pattern-dataField",

                            Language_MSIL = "MSIL",

                            Type_Void = "System.Void",
                            Type_Null = "System.Null",
                            Type_Enum = "System.Enum";

        /// <summary>
        /// Per-user folder under My Documents where user extensions are looked up.
        /// </summary>
        public static readonly string Folder_UserExtensions = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Visual Studio 2010\MEF Component Architecture Editor\";

        /// <summary>
        /// Caps on the number of calls and instances.
        /// </summary>
        public const int Limit_Calls = 500, Limit_Instances = 500;
    }
}
