/*
 * Checks KtvEngine against libraries written to fresh temporary folders. Search is tested by
 * singer, by title or by both fields, and by full name, pinyin prefix or initials in any letter
 * case. RenameSongsByKsc is tested against .ksc files written in GBK. The tests also check that
 * the play queue holds its own numbered copies of songs and that saved playlists load back from
 * the library file.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using KTVConsole2.Core;
using Xunit;

namespace KTVConsole2.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Fills all six fields that search reads; the path is built from the title and never has
        /// to exist on disk.
        /// </summary>
        static Song NewSong(string star, string starPinYin, string starJianPin, string name, string namePinYin, string nameJianPin)
        {
            return new Song
            {
                Star = star, StarPinYin = starPinYin, StarJianPin = starJianPin,
                SongName = name, SongNamePinYin = namePinYin, SongNameJianPin = nameJianPin,
                Path = @"D:\ktv\" + name + ".mpg"
            };
        }

        /// <summary>
        /// Saves a library as songsdb.xml in a new folder and loads it as MainWindow does.
        /// </summary>
        static KtvEngine LoadLibrary(FavoriteSongs playList = null)
        {
            // A random folder for each call keeps tests from reading one another's songsdb.xml.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "songsdb.xml");
            // No file exists at this path yet, so the later count of 3 shows that this engine
            // starts with no songs and only serves as the object to serialize.
            KtvEngine saved = KtvEngine.GetInstance(path);
            saved.AllSongs.Add(NewSong("邓丽君", "denglijun", "dlj", "月亮代表我的心", "yueliangdaibiaowodexin", "yldbwdx"));
            saved.AllSongs.Add(NewSong("张学友", "zhangxueyou", "zxy", "吻别", "wenbie", "wb"));
            saved.AllSongs.Add(NewSong("王菲", "wangfei", "wf", "红豆", "hongdou", "hd"));
            if (playList != null)
                saved.MyPlayList.Add(playList);
            // The same XmlSerializer format is then read back by the second GetInstance call, as
            // MainWindow loads it.
            using (Stream stream = File.Create(path))
                new XmlSerializer(typeof(KtvEngine)).Serialize(stream, saved);
            return KtvEngine.GetInstance(path);
        }

        /// <summary>
        /// Sorting the titles makes the assertions independent of the order in which SearchList is
        /// filled.
        /// </summary>
        static string[] Found(KtvEngine engine, string text, bool? includeStar, bool? includeSongName)
        {
            engine.SearchSong(text, includeStar, includeSongName);
            return engine.SearchList.Select(s => s.SongName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SearchFindsNamesPinyinAndInitialsInTheChosenFields()
        {
            KtvEngine engine = LoadLibrary();
            Assert.Equal(3, engine.AllSongs.Count);

            // singer only: name, pinyin, initials
            Assert.Equal(new[] { "月亮代表我的心" }, Found(engine, "邓丽君", true, false));
            // Upper-case "ZHANGXUE" matches the start of "zhangxueyou", so a pinyin prefix is
            // enough.
            Assert.Equal(new[] { "吻别" }, Found(engine, "ZHANGXUE", true, false));
            Assert.Equal(new[] { "红豆" }, Found(engine, "WF", true, false));
            // "WB" is the initials of the title 吻别, not of any singer, so a singer-only search
            // misses it.
            Assert.Empty(Found(engine, "WB", true, false));

            // title only
            Assert.Equal(new[] { "吻别" }, Found(engine, "WB", false, true));
            Assert.Equal(new[] { "红豆" }, Found(engine, "HONGDOU", false, true));
            Assert.Empty(Found(engine, "WF", false, true));

            // both: a title's initials and a singer's
            Assert.Equal(new[] { "吻别" }, Found(engine, "WB", true, true));
            // With both flags null the search still reaches the singer field: "WF" finds 王菲's
            // song.
            Assert.Equal(new[] { "红豆" }, Found(engine, "WF", null, null));

            // a scanned .ksc without a singer line leaves the singer unset
            engine.AllSongs.Add(new Song { SongName = "无名", SongNamePinYin = "wuming", SongNameJianPin = "wm" });
            // A song with a null Star is still found by its title initials.
            Assert.Equal(new[] { "无名" }, Found(engine, "WM", null, null));
            // A singer-only search must skip that song, not match or fail on the missing singer.
            Assert.Empty(Found(engine, "WM", true, false));
        }

        [Fact]
        public void SearchIgnoresCase()
        {
            KtvEngine engine = LoadLibrary();
            Assert.Equal(Found(engine, "WF", true, false), Found(engine, "wf", true, false));
            Assert.Equal(Found(engine, "WB", false, true), Found(engine, "wb", false, true));
            Assert.Equal(Found(engine, "HONG", true, true), Found(engine, "hong", true, true));
            // Mixed case "Hong" also finds 红豆.
            Assert.NotEmpty(Found(engine, "Hong", true, true));
        }

        /// <summary>
        /// Writes the title, singer and video tags as CRLF lines in GBK; the video path is relative
        /// to the .ksc's folder.
        /// </summary>
        static string WriteKsc(string dir, string name, string star, string songName, string video)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "karaoke.tag('歌名', '" + songName + "');\r\nkaraoke.tag('歌手', '" + star
                + "');\r\nkaraoke.CommonVideo := '" + video + "';\r\n", Encoding.GetEncoding("GBK"));
            return path;
        }

        [Fact]
        public void RenameByKscRenamesSongFilesAndTheirKscLines()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "songs"));
            File.WriteAllText(Path.Combine(dir, "001.mpg"), "a");
            File.WriteAllText(Path.Combine(dir, "songs", "a.mpg"), "b");
            string first = WriteKsc(dir, "1.ksc", "邓丽君", "月亮代表我的心", "001.mpg");
            string second = WriteKsc(dir, "2.ksc", "王菲", "红豆", @"songs\a.mpg");
            // This video doesn't exist, so this .ksc must stay byte for byte unchanged.
            string missing = WriteKsc(dir, "3.ksc", "张学友", "吻别", "gone.mpg");
            File.WriteAllText(Path.Combine(dir, "004.mpg"), "c");
            File.WriteAllText(Path.Combine(dir, "王菲-传奇.mpg"), "d");
            // The target name 王菲-传奇.mpg already exists, so neither 004.mpg nor this .ksc may
            // change.
            string taken = WriteKsc(dir, "4.ksc", "王菲", "传奇", "004.mpg");
            byte[] missingBefore = File.ReadAllBytes(missing), takenBefore = File.ReadAllBytes(taken);

            // Only .ksc files directly in dir are read, but a video path into the songs subfolder
            // is still followed.
            int renamed = KtvEngine.GetInstance(Path.Combine(dir, "songsdb.xml"))
                .RenameSongsByKsc(new DirectoryInfo(dir), SearchOption.TopDirectoryOnly);

            // Only the first two files are renamed, to singer-title plus the old extension, each
            // in its own video's folder: 001.mpg becomes 邓丽君-月亮代表我的心.mpg.
            Assert.Equal(2, renamed);
            Assert.Equal("a", File.ReadAllText(Path.Combine(dir, "邓丽君-月亮代表我的心.mpg")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(dir, "songs", "王菲-红豆.mpg")));
            Assert.False(File.Exists(Path.Combine(dir, "001.mpg")));
            Encoding gbk = Encoding.GetEncoding("GBK");
            // The CommonVideo line is rewritten in place and keeps its CRLF ending.
            Assert.Contains("karaoke.CommonVideo := '邓丽君-月亮代表我的心.mpg';\r\n", File.ReadAllText(first, gbk));
            Assert.Contains(@"karaoke.CommonVideo := 'songs\王菲-红豆.mpg';", File.ReadAllText(second, gbk));
            Assert.Equal(missingBefore, File.ReadAllBytes(missing));
            Assert.Equal(takenBefore, File.ReadAllBytes(taken));
            Assert.Equal("c", File.ReadAllText(Path.Combine(dir, "004.mpg")));
            Assert.Equal("d", File.ReadAllText(Path.Combine(dir, "王菲-传奇.mpg")));
        }

        [Fact]
        public void QueueHoldsItsOwnCopiesNumberedBySeeds()
        {
            KtvEngine engine = LoadLibrary();
            Song a = engine.AllSongs[0], b = engine.AllSongs[1];

            // Queuing the same library song twice gives two separate copies, numbered 0 and 1.
            engine.AddSongToPlayList(a);
            engine.AddSongToPlayList(a);
            Assert.NotSame(a, engine.PlayList[0]);
            Assert.NotSame(engine.PlayList[0], engine.PlayList[1]);
            Assert.Equal(new[] { 0, 1 }, engine.PlayList.Select(s => s.Id));

            engine.PlayList.Clear();
            // After Clear, a again gets 0 but b gets 2, so an Id is not simply a position in the
            // queue.
            engine.AddSongToPlayList(a);
            engine.AddSongToPlayList(b);
            Assert.Equal(new[] { 0, 2 }, engine.PlayList.Select(s => s.Id));
            // Each copy keeps its source song's Path.
            Assert.Equal(b.Path, engine.PlayList[1].Path);
        }

        [Fact]
        public void SavedPlaylistsLoadFromTheLibrary()
        {
            // The playlist goes into the same songsdb.xml as the library and must come back with
            // its title and its one song.
            FavoriteSongs list = new FavoriteSongs { Title = "周末" };
            list.Songs.Add(NewSong("王菲", "wangfei", "wf", "红豆", "hongdou", "hd"));
            KtvEngine engine = LoadLibrary(list);

            FavoriteSongs loaded = Assert.Single(engine.MyPlayList);
            Assert.Equal("周末", loaded.Title);
            Assert.Equal("红豆", Assert.Single(loaded.Songs).SongName);
        }
    }
}
