/*
 * Combinable bit flags describing the parameters given to CreateInstanceAttribute.
 */
using System;

namespace MEFEditor.Globals
{
    [Flags]
    public enum parameter
    {
        p_optional = 1,
        p_param = 2,
        v_path = 4,
        v_component = 8,
        t_string = 16,
        t_int = 32
    }
}
