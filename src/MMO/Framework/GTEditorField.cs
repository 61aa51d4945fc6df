/*
 * Attribute for fields that carries a display name and a flag that blocks edits; a field may carry
 * several, and it is not inherited.
 */
using System;
namespace MMO.Framework
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public sealed class GTEditorField : Attribute
    {
        public GTEditorField(string name = "", bool forbidChange = false)
        {
            Name = name;
            ForbidChange = forbidChange;
        }

        public string Name { get; private set; }
        public bool ForbidChange { get; private set; }
    }
}
