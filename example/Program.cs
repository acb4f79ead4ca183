/*
 * Recreates a dictionary database in the temp folder and adds entries through DbWord. It then
 * reads every stored word back and prints one tab-separated line per word, showing how repeated
 * and note-only words come out.
 */
using System;
using System.IO;
using Dravebex.Word;
namespace Word
{
    /// <summary>
    /// Fills a dictionary in a temporary file and prints what it holds.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string path = Path.Combine(Path.GetTempPath(), "example-dict.db");
            // File.Delete ignores a missing file. Removing an old one makes each run print only
            // these entries.
            File.Delete(path);
            using DbWord db = new DbWord(path);
            db.Add(new WordInfo { Word = "book", Meaning = "a written work", Type = "n", SoundMark = "bʊk" });
            db.Add(new WordInfo { Word = "book", Meaning = "to reserve", Type = "v", SoundMark = "" });
            db.Add(new WordInfo { Word = "run", Meaning = "to move fast", Type = "v", SoundMark = "" });
            db.ModifySoundMark("run", "rʌn");
            db.AddRemark("serendipity", "a happy accident");
            foreach (String word in db.GetWords())
            {
                WordInfo info = db.GetWord(word);
                Console.WriteLine("{0}\t[{1}]\t{2}\t{3}\t{4}", info.Word, info.SoundMark, info.Type, info.Meaning, info.Note);
            }
        }
    }
}
