/*
 * Represents a color with a name, description, image and Value string. It shares Item bookkeeping
 * and owns a set of styles.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class Color
    {
        public Color()
        {
            // The set starts empty, not null.
            Styles = new HashSet<Style>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public string Value { get; set; }
        public virtual Item Item { get; set; }
        public virtual ICollection<Style> Styles { get; set; }
    }
}
