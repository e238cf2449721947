/*
 * Data holder for a category's base data with its creator and deletion details. DeleteDate is
 * nullable, unlike CreateDate, so a category can carry no deletion at all.
 */
using System;

namespace CALVARA.DataTransferObjects.Admin
{
    public class CategoryDraftDto
    {
        public int ID { get; set; }
        public int? ParentId { get; set; }
        public string TypeId { get; set; }
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        public string CreateByUser { get; set; }
        public DateTime CreateDate { get; set; }
        public string DeleteByUser { get; set; }
        public DateTime? DeleteDate { get; set; }
    }
}
