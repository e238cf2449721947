/*
 * View counter for an item, using the item's own Id as its key.
 */
using System;

namespace CALVARA.Entity
{
    public partial class ItemView
    {
        public int Id { get; set; }
        public int Views { get; set; }
    }
}
