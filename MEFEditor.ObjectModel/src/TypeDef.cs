/*
 * Reports the literal name "System.Type" as the type of its instances.
 */
using System;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    class TypeDef : ObjectDef
    {
        public override string Type
        {
            get { return "System.Type"; }
        }
    }
}
