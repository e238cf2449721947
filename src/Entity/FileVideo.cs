/*
 * Video detail row of a file, holding only its Id.
 */
using System;

namespace CALVARA.Entity
{
    public partial class FileVideo
    {
        public int Id { get; set; }
    }
}
