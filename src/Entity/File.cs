/*
 * Represents an uploaded file in a category, with its name and Size. It shares Item bookkeeping,
 * may have an audio, video or document detail row, and has per-language titles.
 */
using System;
using System.Collections.Generic;

namespace CALVARA.Entity
{
    public partial class File
    {
        public File()
        {
            // Translations start as an empty set rather than null.
            FileLanguages = new HashSet<FileLanguage>();
        }

        public int Id { get; set; }
        public int CategoryId { get; set; }
        public string FileName { get; set; }
        public int Size { get; set; }
        public virtual Item Item { get; set; }
        public virtual FileAudio FileAudio { get; set; }
        public virtual FileVideo FileVideo { get; set; }
        public virtual FileDocument FileDocument { get; set; }
        public virtual ICollection<FileLanguage> FileLanguages { get; set; }
    }
}
