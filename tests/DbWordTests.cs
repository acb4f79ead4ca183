/*
 * Exercises DbWord against real SQLite files, covering password opening, listing and reading
 * words, and the merge rules of Add, AddRemark and the Modify methods. Each test writes into its
 * own temporary folder, which the constructor creates and Dispose removes. Console output is
 * checked by swapping Console.Out through CaptureConsole.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Dravebex.Word;
using Xunit;
namespace Word.Tests
{
    /// <summary>
    /// Each test gets a fresh temporary folder. All tests stand in this one class, so xunit runs
    /// them one at a time and those that change the working directory disturb no other.
    /// </summary>
    public class DbWordTests : IDisposable
    {
        /// <summary>
        /// Guid format "N" gives 32 hex digits without hyphens, and xunit builds a new instance per
        /// test, so each test gets a distinct folder.
        /// </summary>
        private string folder = Path.Combine(Path.GetTempPath(), "dbword-" + Guid.NewGuid().ToString("N"));
        private string workingDirectory = Directory.GetCurrentDirectory();

        public DbWordTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The working directory is restored before the delete, so the folder is no longer the
            // current directory when it and its database files are removed recursively.
            Directory.SetCurrentDirectory(workingDirectory);
            Directory.Delete(folder, true);
        }

        private DbWord NewDb()
        {
            return new DbWord(Path.Combine(folder, "test.db"));
        }

        private static WordInfo Entry(string word, string meaning, string type, string soundMark)
        {
            return new WordInfo { Word = word, Meaning = meaning, Type = type, SoundMark = soundMark };
        }

        /// <summary>
        /// Redirects Console.Out to a StringWriter for the action and returns what was written. The
        /// finally block restores the original writer even when the action throws.
        /// </summary>
        private static string CaptureConsole(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            return writer.ToString();
        }

        [Fact]
        public void DefaultOpenCreatesDictDbAndReopenKeepsRows()
        {
            // The parameterless constructor is expected to use dict.db in the current directory,
            // so this keeps that file inside the test folder.
            Directory.SetCurrentDirectory(folder);
            new DbWord().Add(Entry("apple", "a fruit", "n", "ˈæpl"));
            Assert.True(File.Exists(Path.Combine(folder, "dict.db")));
            Assert.Equal(new List<String> { "apple" }, new DbWord().GetWords());
        }

        [Fact]
        public void PasswordOpenEncryptsTheFile()
        {
            string path = Path.Combine(folder, "secret.db");
            DbWord db = new DbWord(path, "pw");
            db.Add(Entry("apple", "a fruit", "n", ""));
            db.Add(Entry("pear", "a fruit", "n", ""));
            Assert.Equal(new List<String> { "apple", "pear" }, new DbWord(path, "pw").GetWords());
            // Opening the encrypted file without the password is expected to fail with
            // SQLiteException when reading.
            Assert.Throws<SQLiteException>(() => new DbWord(path).GetWords());

            string plain = Path.Combine(folder, "plain.db");
            // A file written with a null password is expected to open with an empty one, so both
            // mean no password.
            new DbWord(plain, null).Add(Entry("fig", "a fruit", "n", ""));
            Assert.Equal(new List<String> { "fig" }, new DbWord(plain, "").GetWords());
        }

        [Fact]
        public void GetWordsListsEveryWord()
        {
            DbWord db = NewDb();
            db.Add(Entry("apple", "a fruit", "n", ""));
            db.AddRemark("zest", "peel");
            Assert.Equal(new List<String> { "apple", "zest" }, db.GetWords());
        }

        [Fact]
        public void GetWordReadsEveryFieldAndGivesEmptyInfoForMissingWord()
        {
            DbWord db = NewDb();
            db.Add(Entry("apple", "a fruit", "n", "ˈæpl"));
            db.ModifyNode("apple", "red");
            WordInfo info = db.GetWord("apple");
            Assert.Equal(1, info.RowId);
            Assert.Equal("apple", info.Word);
            Assert.Equal("a fruit", info.Meaning);
            Assert.Equal("ˈæpl", info.SoundMark);
            Assert.Equal("n", info.Type);
            Assert.Equal("red", info.Note);

            // A missing word yields a non-null WordInfo left at its defaults: RowId 0 and a null
            // Word.
            WordInfo missing = db.GetWord("pear");
            Assert.NotNull(missing);
            Assert.Equal(0, missing.RowId);
            Assert.Null(missing.Word);
        }

        [Fact]
        public void ExistTellsStoredFromMissing()
        {
            DbWord db = NewDb();
            db.Add(Entry("apple", "a fruit", "n", ""));
            Assert.True(db.Exist("apple"));
            Assert.False(db.Exist("pear"));
        }

        [Fact]
        public void AddMergesTypesAndFillsOnlyEmptySoundMark()
        {
            DbWord db = NewDb();
            db.Add(Entry("book", "a written work", "n", ""));
            // Traced: the first Add stores type n with no sound mark. This Add appends v, giving
            // n|v, and fills the empty sound mark with bʊk. The next Add repeats v, so Type stays
            // n|v and buk is dropped. Meaning keeps its first value throughout.
            db.Add(Entry("book", "to reserve", "v", "bʊk"));
            db.Add(Entry("book", "to reserve", "v", "buk"));
            WordInfo info = db.GetWord("book");
            Assert.Equal("n|v", info.Type);
            Assert.Equal("bʊk", info.SoundMark);
            Assert.Equal("a written work", info.Meaning);

            db.AddRemark("run", "mine");
            // The row made by AddRemark has an empty Type, so Add is expected to store v with no
            // leading separator.
            db.Add(Entry("run", "to move fast", "v", ""));
            Assert.Equal("v", db.GetWord("run").Type);
        }

        [Fact]
        public void AddRemarkInsertsFillsEmptyNoteAndKeepsStoredOne()
        {
            DbWord db = NewDb();
            // Inserting a new word prints just the word. A second call on a stored note prints the
            // word and that note, and leaves peel in place.
            Assert.Equal("zest" + Environment.NewLine, CaptureConsole(() => db.AddRemark("zest", "peel")));
            Assert.Equal("zest\tpeel" + Environment.NewLine, CaptureConsole(() => db.AddRemark("zest", "other")));
            Assert.Equal("peel", db.GetWord("zest").Note);

            db.Add(Entry("apple", "a fruit", "n", ""));
            db.AddRemark("apple", "red");
            Assert.Equal("red", db.GetWord("apple").Note);
        }

        [Fact]
        public void ModifyChangesOneFieldAndIgnoresMissingWord()
        {
            DbWord db = NewDb();
            db.Add(Entry("apple", "a fruit", "n", ""));
            db.ModifyMeaning("apple", "a tree");
            db.ModifySoundMark("apple", "ˈæpl");
            db.ModifyType("apple", "n|adj");
            db.ModifyNode("apple", "red");
            // Modify is expected to write only the entry's Meaning, which returns to a fruit,
            // while SoundMark and Type keep the values set above.
            db.Modify(Entry("apple", "a fruit", "v", "x"));
            WordInfo info = db.GetWord("apple");
            Assert.Equal("a fruit", info.Meaning);
            Assert.Equal("ˈæpl", info.SoundMark);
            Assert.Equal("n|adj", info.Type);
            Assert.Equal("red", info.Note);

            db.ModifyMeaning("pear", "a fruit");
            db.Modify(Entry("pear", "a fruit", "n", ""));
            Assert.Equal(new List<String> { "apple" }, db.GetWords());
        }

        [Fact]
        public void TestPrintsTheWordsOfWd1()
        {
            Directory.SetCurrentDirectory(folder);
            // The relative file name resolves against the current directory, which the line above
            // made the test folder.
            DbWord db = new DbWord("wd1.db", "your_password");
            db.Add(Entry("apple", "a fruit", "n", ""));
            db.Add(Entry("pear", "a fruit", "n", ""));
            string nl = Environment.NewLine;
            Assert.Equal("apple" + nl + "pear" + nl, CaptureConsole(() => db.Test()));
        }
    }
}
