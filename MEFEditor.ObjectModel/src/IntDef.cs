/*
 * Names its type "System.Int32", the string typeof(int).ToString() gives.
 */
using System;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    class IntDef : ObjectDef
    {
        public override string Type
        {
            get { return typeof(int).ToString(); }
        }
    }
}
