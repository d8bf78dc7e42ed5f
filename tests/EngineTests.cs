using System.IO;
using System.Linq;
using System.Xml.Serialization;
using KTVConsole2.Core;
using Xunit;

namespace KTVConsole2.Tests
{
    public class EngineTests
    {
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
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "songsdb.xml");
            KtvEngine saved = KtvEngine.GetInstance(path);
            saved.AllSongs.Add(NewSong("邓丽君", "denglijun", "dlj", "月亮代表我的心", "yueliangdaibiaowodexin", "yldbwdx"));
            saved.AllSongs.Add(NewSong("张学友", "zhangxueyou", "zxy", "吻别", "wenbie", "wb"));
            saved.AllSongs.Add(NewSong("王菲", "wangfei", "wf", "红豆", "hongdou", "hd"));
            if (playList != null)
                saved.MyPlayList.Add(playList);
            using (Stream stream = File.Create(path))
                new XmlSerializer(typeof(KtvEngine)).Serialize(stream, saved);
            return KtvEngine.GetInstance(path);
        }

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
            Assert.Equal(new[] { "吻别" }, Found(engine, "ZHANGXUE", true, false));
            Assert.Equal(new[] { "红豆" }, Found(engine, "WF", true, false));
            Assert.Empty(Found(engine, "WB", true, false));

            // title only
            Assert.Equal(new[] { "吻别" }, Found(engine, "WB", false, true));
            Assert.Equal(new[] { "红豆" }, Found(engine, "HONGDOU", false, true));
            Assert.Empty(Found(engine, "WF", false, true));

            // both: a title's initials and a singer's
            Assert.Equal(new[] { "吻别" }, Found(engine, "WB", true, true));
            Assert.Equal(new[] { "红豆" }, Found(engine, "WF", null, null));
        }

        [Fact]
        public void QueueHoldsItsOwnCopiesNumberedBySeeds()
        {
            KtvEngine engine = LoadLibrary();
            Song a = engine.AllSongs[0], b = engine.AllSongs[1];

            engine.AddSongToPlayList(a);
            engine.AddSongToPlayList(a);
            Assert.NotSame(a, engine.PlayList[0]);
            Assert.NotSame(engine.PlayList[0], engine.PlayList[1]);
            Assert.Equal(new[] { 0, 1 }, engine.PlayList.Select(s => s.Id));

            engine.PlayList.Clear();
            engine.AddSongToPlayList(a);
            engine.AddSongToPlayList(b);
            Assert.Equal(new[] { 0, 2 }, engine.PlayList.Select(s => s.Id));
            Assert.Equal(b.Path, engine.PlayList[1].Path);
        }

        [Fact]
        public void SavedPlaylistsLoadFromTheLibrary()
        {
            FavoriteSongs list = new FavoriteSongs { Title = "周末" };
            list.Songs.Add(NewSong("王菲", "wangfei", "wf", "红豆", "hongdou", "hd"));
            KtvEngine engine = LoadLibrary(list);

            FavoriteSongs loaded = Assert.Single(engine.MyPlayList);
            Assert.Equal("周末", loaded.Title);
            Assert.Equal("红豆", Assert.Single(loaded.Songs).SongName);
        }
    }
}
