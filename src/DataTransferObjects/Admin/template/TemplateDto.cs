/*
 * Flat view of one template for admin screens. It carries the template's name, image metadata with
 * the raw bytes, its deleted, public, published and in-use flags, counts of related skins,
 * positions, modules and components, and the creating and deleting users. It holds no logic, so
 * whoever fills it supplies the counts.
 */
using System;

namespace CALVARA.DataTransferObjects.Admin.template
{
    public class TemplateDto
    {
        public string TemplateName { get; set; }
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        public string ImageExtension { get; set; }
        public byte[] ImageByte { get; set; }
        public bool HasDeleted { get; set; }
        public bool IsPublic { get; set; }
        public bool IsPublished { get; set; }
        public bool Using { get; set; }
        public int CountSkin { get; set; }
        public int CountPosition { get; set; }
        public int CountModules { get; set; }
        public int CountComponent { get; set; }
        public string CreateByUser { get; set; }
        public DateTime CreateDate { get; set; }
        public string DeleteByUser { get; set; }
    }
}
