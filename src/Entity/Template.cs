/*
 * Holds a template's name, image name, three boolean flags and creation and deletion audit fields,
 * plus four collections of related skins, positions, components and modules; the class is partial,
 * so more members may be declared elsewhere.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class Template
    {
        public Template()
        {
            // Every collection starts empty, so callers can add items without null checks; a
            // HashSet skips an item it already holds.
            TemplateSkins = new HashSet<TemplateSkin>();
            TemplatePositions = new HashSet<TemplatePosition>();
            TemplateComponents = new HashSet<TemplateComponent>();
            TemplateModules = new HashSet<TemplateModule>();
        }

        public string TemplateName { get; set; }
        public string ImageName { get; set; }
        public bool HasDeleted { get; set; }
        public bool IsPublic { get; set; }
        public bool IsPublished { get; set; }
        /// <summary>
        /// Nullable, so unlike the other three flags it can stay unset.
        /// </summary>
        public bool? Using { get; set; }
        public string CreateByUser { get; set; }
        public DateTime CreateDate { get; set; }
        public string DeleteByUser { get; set; }
        /// <summary>
        /// Nullable, unlike CreateDate, so it can stay empty.
        /// </summary>
        public DateTime? DeleteDate { get; set; }
        /// <summary>
        /// Virtual, so a subclass may override these navigation collections.
        /// </summary>
        public virtual ICollection<TemplateSkin> TemplateSkins { get; set; }
        public virtual ICollection<TemplatePosition> TemplatePositions { get; set; }
        public virtual ICollection<TemplateComponent> TemplateComponents { get; set; }
        public virtual ICollection<TemplateModule> TemplateModules { get; set; }
    }
}
