/*
 * Document detail row of a file, adding an Extension string.
 */
using System;

namespace CALVARA.Entity
{
    public partial class FileDocument
    {
        public int Id { get; set; }
        public string Extension { get; set; }
    }
}
