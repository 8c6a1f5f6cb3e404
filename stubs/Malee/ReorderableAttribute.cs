// Stand-in for the Malee reorderable-list plug-in's [Reorderable] attribute (an editor hint; does
// nothing here).
using System;

namespace Malee
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
    }
}
