/*
 * Holds an extra image with a description; ItemId is nullable, so an image can exist without an
 * item.
 */
using System;

namespace CALVARA.Entity
{
    public partial class ItemImage
    {
        public int Id { get; set; }
        public int? ItemId { get; set; }
        public string ImageName { get; set; }
        public string Description { get; set; }
    }
}
