/*
 * Asks the user for values through input boxes and a folder browser and turns them into C# source
 * text. The results are escaped or verbatim string literals, variable names not yet used in the
 * call's scope, and typeof expressions.
 */
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualBasic;
using System.ComponentModel.Design.Serialization;

namespace MEFEditor.Globals
{
    public static class ValueProviders
    {
        static string createString(string str)
        {
            // Backslashes are doubled before quotes are escaped; the reverse order would double
            // the backslashes added for quotes.
            str = str.Replace("\\", "\\\\");
            return "\"" + str.Replace("\"", "\\\"") + "\"";
        }

        static string createStringRaw(string str)
        {
            // In verbatim form only quotes need doubling, so a folder path keeps its backslashes
            // unchanged.
            str = str.Replace("\"", "\"\"");
            return "@\"" + str + "\"";
        }

        // string
        public static string StringProvider(string oldString)
        {
            var str = Interaction.InputBox("Zadejte hodnotu řetězce", "String provider", oldString);
            // A cancelled box gives an empty text; the old value comes back unchanged then.
            if (str == "")
                return oldString;
            return createString(str);
        }

        public static string PathProvider(string oldPath)
        {
            var dialog = new FolderBrowserDialog();
            dialog.SelectedPath = oldPath;
            switch(dialog.ShowDialog())
            {
                case DialogResult.OK:
                    return createStringRaw(dialog.SelectedPath);
            }
            return oldPath;
        }

        public static string NameProvider(string clsName, IFuncCall call)
        {
            string defaultName;
            // The first loop picks the lowest free default: Foo gives foo1_obj, or foo2_obj if
            // foo1_obj exists locally. The second loop prompts again, showing an error notice
            // after the first round, until the entered name is free.
            int suffixIndex = 1;
            do
            {
                defaultName = clsName.ToLower() + suffixIndex.ToString() + "_obj";
                suffixIndex++;
            } while (call.GetLocalReference(defaultName) != null);

            string errorMessage = "";
            do
            {
                defaultName = nameBox(defaultName, errorMessage);
                errorMessage = "Promena s danym jmenem jiz existuje. Zkuste prosim jine jmeno.";
            } while (call.GetLocalReference(defaultName) != null);

            return defaultName;
        }

        static string nameBox(string oldName, string errMessage)
        {
            string message = "Zadejte název objektu" + "\n" + errMessage;
            var name = Interaction.InputBox(message, "Name provider", oldName);
            // A cancelled box gives an empty text; the offered name is kept then.
            if (name == "")
                return oldName;
            return name;
        }
        
        public static string ComponentTypeProvider(IFuncCall call)
        {
            var name = Interaction.InputBox("Zadejte název typu komponenty", "Component provider", "");
            // The entered text goes inside typeof(...) as typed; an empty entry gives typeof().
            return "typeof(" + name + ")";
        }
    }
}
