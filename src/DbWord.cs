/*
 * Keeps dictionary words in one SQLite table keyed by the word text, with one open connection per
 * instance and the table created on construction. Lookups turn rows into WordInfo objects, and
 * Exist is built on GetWord. Add and AddRemark try an insert first; when the primary key rejects a
 * duplicate word they read the stored row through GetWord and merge into it through the Modify
 * methods. Every method except Test uses the same instance connection, so an instance should be
 * disposed to release the database file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
namespace Word
{
    public class DbWord : IDisposable
    {
        /// <summary>
        /// Opened by every constructor before anything else runs and shared by every method except
        /// Test; Dispose releases it.
        /// </summary>
        private SQLiteConnection slConnection;

        /// <summary>
        /// Runs on every construction; when the table already exists the CREATE fails and the empty
        /// catch swallows it, so reopening an existing database works. The word PRIMARY KEY is what
        /// turns a duplicate insert in Add or AddRemark into a constraint error.
        /// </summary>
        private void CreateTable()
        {
            try
            {
                using (SQLiteCommand command = slConnection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE word (word varchar(50) PRIMARY KEY,meaning varchar(2000),type varchar(200), soundmark varchar(50), note varchar(2000),mark varchar(20));";
                    command.ExecuteNonQuery();
                }
            }
            catch
            {
           
            }
        }

        /// <summary>
        /// Opens dict.db as a relative path, so the file is looked for relative to the process
        /// working directory.
        /// </summary>
        public DbWord()
        {
            this.OpenConnection(@"dict.db","");
            // Must follow OpenConnection, because CreateTable builds its command from the
            // connection that call sets.
            this.CreateTable();
            
        }
        public DbWord(String db)
        {
            this.OpenConnection(db, "");
            this.CreateTable();
        }
        public DbWord(String db, String password)
        {
            this.OpenConnection(db , password);
            this.CreateTable();
        }

        /// <summary>
        /// Opens the connection at once, so a constructor throws if the database cannot be opened.
        /// A null or empty password drops the Password key altogether, e.g. db "a.db" with "" gives
        /// "Data Source=a.db;New=False;Version=3;".
        /// </summary>
        void OpenConnection(string db,string passWord)
        {
            string str = string.Format("Data Source={0};New=False;Version=3;Password={1}", db, passWord);
            if(passWord==null || passWord == "")
            {
                 str = string.Format("Data Source={0};New=False;Version=3;", db);
            }
            slConnection = new SQLiteConnection(str);
            slConnection.Open();

        }

        /// <summary>
        /// Closes the connection, so the database file is released.
        /// </summary>
        public void Dispose()
        {
            slConnection.Dispose();
        }

        /// <summary>
        /// Returns the word column of every row, in whatever order SQLite yields since no ORDER BY
        /// is given; an empty table gives an empty list.
        /// </summary>
        public List<String> GetWords()
        {
            List<String> words = new List<String>();
          
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM word    ";
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    words.Add(reader.GetValue(reader.GetOrdinal("word")).ToString());
                }
                reader.Close();
            }

            return words;
        }


        /// <summary>
        /// Always returns a new WordInfo, never null; when no row matches, its fields stay at the
        /// WordInfo defaults, which Exist relies on. Because word is the primary key at most one
        /// row matches, so the loop body runs at most once. NULL columns come back as empty strings
        /// through DBNull.ToString, and the mark column is not read.
        /// </summary>
        public Dravebex.Word.WordInfo GetWord(string word)
        {
            Dravebex.Word.WordInfo info = new Dravebex.Word.WordInfo();
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                command.CommandText = "SELECT rowid ,word,meaning,soundmark,type,note FROM word  where word=@word ";
                command.Parameters.AddWithValue("@word", word);
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    info.RowId = reader.GetInt32(reader.GetOrdinal("rowid")) ;
                    info.Word = reader.GetValue(reader.GetOrdinal("word")).ToString();
                    info.Meaning = reader.GetValue(reader.GetOrdinal("Meaning")).ToString();
                    info.SoundMark = reader.GetValue(reader.GetOrdinal("SoundMark")).ToString();
                    info.Type = reader.GetValue(reader.GetOrdinal("Type")).ToString();
                    info.Note= reader.GetValue(reader.GetOrdinal("note")).ToString();
                }
                reader.Close();
            }

            return info;
        }





        /// <summary>
        /// Overwrites one column of the row whose word matches exactly; when no row matches nothing
        /// changes and no error is raised. Failures are rethrown unchanged, as in ModifyMeaning and
        /// ModifyType.
        /// </summary>
        public void ModifySoundMark(string word, string soundMark)
        {
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                try
                {
                    command.CommandText = "update word set soundmark=@soundmark where word=@word";
                    command.Parameters.AddWithValue("@soundmark", soundMark);
                    command.Parameters.AddWithValue("@word", word);
                    command.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
            }

        }

        public void ModifyMeaning(string word, string meaning)
        {
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                try
                {
                    command.CommandText = "update word set meaning=@meaning where word=@word";
                    command.Parameters.AddWithValue("@meaning", meaning);
                    command.Parameters.AddWithValue("@word", word);
                    command.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
            }

        }


        /// <summary>
        /// Unlike the other Modify methods, failures are written to the console, with the word
        /// prefixed, instead of being raised.
        /// </summary>
        public void ModifyNode(string word, string note)
        {
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                try
                {
                    command.CommandText = "update word set note=@note where word=@word";
                    command.Parameters.AddWithValue("@note", note);
                    command.Parameters.AddWithValue("@word", word);
                    command.ExecuteNonQuery();
                }
                catch(Exception ex)
                {
                    Console.WriteLine(word+ ex.Message);
                }
            }

        }

        /// <summary>
        /// Replaces the whole type text; Add passes it the already merged value.
        /// </summary>
        public void ModifyType(string word, string type)
        {
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                try
                {
                    command.CommandText = "update word set type=@type where word=@word";
                    command.Parameters.AddWithValue("@type", type);
                    command.Parameters.AddWithValue("@word", word);
                    command.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
            }

        }


        /// <summary>
        /// Costs a full row fetch; true only when a matching row has non-empty word text.
        /// </summary>
        public bool Exist(string word)
        {
            Dravebex.Word.WordInfo info = this.GetWord(word);
            if (string.IsNullOrEmpty(info.Word))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 添加单词：
        /// </summary>
        /// <param name="word"></param>
        public void Add(Dravebex.Word.WordInfo word)
        {
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                try
                {
                    // Only four columns are inserted, so a new row has NULL note and mark.
                    command.CommandText = "insert into word(word,meaning,type,soundmark) values(@word,@meaning,@type,@soundmark)";
                    command.Parameters.AddWithValue("@word", word.Word);
                    command.Parameters.AddWithValue("@meaning", word.Meaning);
                    command.Parameters.AddWithValue("@type", word.Type);
                    command.Parameters.AddWithValue("@soundmark", word.SoundMark);
                    command.ExecuteNonQuery();
                }
                catch (SQLiteException e) when (e.ResultCode == SQLiteErrorCode.Constraint)
                {//更新音标和词性
                    // Reached when the insert fails, which the word PRIMARY KEY makes happen for a
                    // word already stored; the existing row is then merged into instead of
                    // overwritten. Any other insert failure is raised to the caller.
                    Dravebex.Word.WordInfo info= this.GetWord(word.Word);
                    // An existing sound mark is kept; the new one is written only when the stored
                    // one is empty. Meaning is not merged at all.
                    if (string.IsNullOrEmpty(info.SoundMark))
                    {
                        this.ModifySoundMark(word.Word, word.SoundMark);
                    }
                    string oldType = info.Type;
                    // Types accumulate as a "|"-separated list, e.g. stored "n." plus new "v."
                    // gives "n.|v.". With nothing stored the join gives "|n.", and the leading bar
                    // is cut below. The test is a substring search, so stored "adv." already
                    // counts as containing "v." and stays unchanged.
                    if (string.IsNullOrEmpty(oldType)||(oldType.IndexOf(word.Type) ==-1))
                    {
                        string type = oldType + "|" + word.Type;
                        if (type.StartsWith("|"))
                        {
                            type=type.Substring(1);
                        }
                        this.ModifyType(word.Word,type);
                    }
                }
            }
        }
        /// <summary>
        /// 添加自己的单词：
        /// </summary>
        /// <param name="word"></param>
        /// <param name="remark"></param>
        public void AddRemark(string word ,string remark)
        {
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                try
                {
                    // Only word and note are set, so a word added this way has NULL meaning, type
                    // and sound mark until Add merges into it.
                    command.CommandText = "insert into word(word,note) values(@word,@note)";
                    command.Parameters.AddWithValue("@word", word);
                    command.Parameters.AddWithValue("@note", remark);
                    command.ExecuteNonQuery();
                    // Printed only when the insert succeeds, i.e. the word was new.
                    Console.WriteLine(word);
                }
                catch (SQLiteException e) when (e.ResultCode == SQLiteErrorCode.Constraint)
                {
                    // A duplicate word key means the word exists, so its note is filled only
                    // when empty; an existing note is printed and kept, never replaced.
                    Dravebex.Word.WordInfo info = this.GetWord(word);
                   if(info!=null)
                    {
                       if(info.Note!="" && info.Note!=null)
                        {
                            Console.WriteLine(info.Word + "\t" +info.Note);
                        }
                        else
                        {
                            // Goes through ModifyNode, so a failure here is printed rather than
                            // raised.
                            this.ModifyNode(word, remark);
                        }
                    }
                }
            }
        }









        /// <summary>
        /// Uses only Meaning and Word from the WordInfo; the other fields are ignored, giving the
        /// same update as ModifyMeaning.
        /// </summary>
        public void  Modify(Dravebex.Word.WordInfo word) 
        {
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                try
                {
                    command.CommandText = "update word set meaning=@meaning where word=@word";
                    command.Parameters.AddWithValue("@meaning", word.Meaning);
                    command.Parameters.AddWithValue("@word", word.Word);
                    command.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Works on its own connection to wd1.db, with its own password, rather than the instance
        /// connection; the local variable hides the field, and the using declaration disposes it
        /// when the method returns.
        /// </summary>
        public void Test()
        {

          

            using SQLiteConnection  slConnection= new SQLiteConnection(string.Format("Data Source={0};New=False;Version=3;Password=your_password" , "wd1.db"));
            slConnection.Open();

           
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                command.CommandText = "CREATE TABLE word (word varchar PRIMARY KEY,meaning varchar(2000),type varchar, soundmark varchar, note varchar);";

                command.CommandText = "delete from word";
                command.CommandText = "delete from 'a'";
            }
            using (SQLiteCommand command = slConnection.CreateCommand())
            {
                // Prints every stored word. GetString is used here where GetWords uses GetValue
                // with ToString.
                command.CommandText = "SELECT * FROM word  ";
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string word = reader.GetString(reader.GetOrdinal("word"));
                    Console.WriteLine(word);

                }
                reader.Close();
            }
        }
    }
}
