/*
 * Splits a type name into its generic arguments and a signature in which every argument list is
 * left empty. For example, "Dictionary<string,List<int>>" gives the signature "Dictionary<,>" and
 * the arguments "string" and "List<int>". Create and GetSignature both rely on parseGeneric:
 * Create wraps the result in an instance, and GetSignature keeps only the signature string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Obsahuje informace o genericke argumentu
    /// </summary>
    internal class GenericInfo
    {
        private GenericInfo(string signature, string[] arguments)
        {
            Arguments = arguments;            
            Signature = signature;
        }


        /// <summary>
        /// Argumenty
        /// </summary>
        public string[] Arguments { get; private set; }

        /// <summary>
        /// Signatura
        /// </summary>
        public string Signature { get; private set; }

        /// <summary>
        /// Vytvori instanci genericke signatury z nazvu typu
        /// </summary>
        public static GenericInfo Create(string name)
        {
            string signature;
            // A name with no '<' still parses, giving an empty argument array and the name itself
            // as the signature. So null comes only from parseGeneric's nesting check.
            var args = parseGeneric(name, out signature);
            if (args == null)
                return null;

            return new GenericInfo(signature, args);
        }

        /// <summary>
        /// Ziska signaturu genericke definice
        /// </summary>
        static string[] parseGeneric(string name, out string signature) 
        {
            signature = null;
            // sb collects the signature and genericArgument the current argument. open counts the
            // '<' nested inside an argument list, not the bracket that opens the list itself.
            bool outsideArguments = true;
            StringBuilder sb = new StringBuilder();
            List<string> args = new List<string>();

            StringBuilder genericArgument = new StringBuilder();
            int open = 0;

            for(int i=0; i < name.Length; i++)
            {
                char c = name[ i ];

                // Outside a list every character goes to the signature, and the '<' that opens a
                // list is kept and switches to argument mode.
                if(outsideArguments)
                {
                    sb.Append(c);
                    if (c == '<')
                        outsideArguments = false;
                    continue;
                }

                switch(c)
                {
                    case '<': open++; break;
                    case '>': open--; break;
                }

                // open reaches -1 only on the '>' that closes the outermost list. The pending
                // argument is then stored and parsing returns to signature mode, so a later list
                // is handled the same way, as in "A<B>.C<D>", which gives "A<>.C<>" with arguments
                // "B" and "D".
                if (open < 0)
                {
                    outsideArguments = true;
                    sb.Append('>');
                    args.Add(genericArgument.ToString());
                    genericArgument.Length = 0;
                    open = 0;
                }
                else
                {
                    // Commas split arguments only at depth zero. A comma inside a nested list, as
                    // in "Dictionary<K,V>", stays part of the argument text.
                    if (open == 0 && c == ',')
                    {
                        args.Add(genericArgument.ToString());
                        genericArgument.Length = 0;
                        sb.Append(c);
                    }
                    else
                    {
                        genericArgument.Append(c);
                    }
                }
            }

            // A name such as "A<B<C" ends with an inner '<' still open, so no signature is
            // produced.
            if (open != 0)
                return null;

            signature = sb.ToString();
            return args.ToArray();
        }
        
        /// <summary>
        /// Z nazvu typu ziska signaturu
        /// </summary>
        internal static string GetSignature(string fullname)
        {
           string signature;
           // Returns null only when the name fails the nesting check. Otherwise a non-generic name
           // comes back unchanged.
           if(parseGeneric(fullname, out signature) != null)
               return signature;
           return null;
        }
    }
}
