/*
 * Represents a component known only by its ComponentName string.
 */
using System;

namespace CALVARA.Entity
{
    public partial class Component
    {
        public string ComponentName { get; set; }
    }
}
