/*
 * Lookup row whose string Id is what Category.TypeId refers to, with a display TypeName.
 */
using System;

namespace CALVARA.Entity
{
    public partial class CategoryType
    {
        public string Id { get; set; }
        public string TypeName { get; set; }
    }
}
