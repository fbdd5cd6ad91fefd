/*
 * Pairs a display name with a key; list controls show the name through ToString.
 */
using System;

namespace Fenmelin.Database
{
    public class DropDownItem
    {
        public String DisplayName;
        public object PrimaryKey;

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
