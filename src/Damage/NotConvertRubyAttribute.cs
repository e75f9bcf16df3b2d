/*
 * Defines an empty marker attribute with no parameters or stored data, applied to MasterSkill.
 */
using System;

namespace Damage
{
    public class NotConvertRubyAttribute : Attribute
    {
        public NotConvertRubyAttribute()
        {
        }
    }

}
