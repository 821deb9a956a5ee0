using System.Collections.Generic;

namespace Utilities
{
    /// <summary>
    /// Type-safe delegate for object list items.
    /// </summary>
    public delegate void ObjectListDelegate(List<object> values);
}
