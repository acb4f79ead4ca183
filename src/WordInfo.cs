using System;
namespace Dravebex.Word
{
    /// <summary>
    /// One entry of the word table, as DbWord reads and writes it.
    /// </summary>
    public class WordInfo
    {
        public int RowId { get; set; }
        public String Word { get; set; }
        public String Meaning { get; set; }
        public String SoundMark { get; set; }
        public String Type { get; set; }
        public String Note { get; set; }
    }
}
