/*
 * Represents a support entry in a category, sharing Item bookkeeping.
 */
using System;

namespace CALVARA.Entity
{
    public partial class SupportOnline
    {
        public int Id { get; set; }
        public int CategoryId { get; set; }
        public virtual Item Item { get; set; }
    }
}
