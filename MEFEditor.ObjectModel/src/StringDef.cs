/*
 * Reports "System.String" as its type, the string typeof(string).ToString() gives.
 */
using System;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    class StringDef : ObjectDef
    {
        public override string Type
        {
            get { return typeof(string).ToString(); }
        }
    }
}
