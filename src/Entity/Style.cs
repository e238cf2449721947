/*
 * Represents a style with a name, description and image, sharing Item bookkeeping.
 */
using System;

namespace CALVARA.Entity
{
    public partial class Style
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public virtual Item Item { get; set; }
    }
}
