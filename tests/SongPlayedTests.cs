/*
 * Checks SongPlayedManager on a fresh file per test. Plays of the same path add to one entry's
 * count, and singer totals are ordered by total. Deleting a singer's entries removes that singer
 * from the totals, and a serialized history loads back.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using KTVConsole2.Core;
using Xunit;

namespace KTVConsole2.Tests
{
    public class SongPlayedTests
    {
        static Song NewSong(string star, string name)
        {
            return new Song { Star = star, SongName = name, Path = @"D:\ktv\" + name + ".mpg" };
        }

        static string NewPath()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "songplayed.xml");
        }

        [Fact]
        public void HistoryCountsSongsAndTotalsSingers()
        {
            SongPlayedManager sm = SongPlayedManager.GetInstance(NewPath());
            Song wenbie = NewSong("张学友", "吻别");
            sm.AddSong(wenbie);
            // Matched by path alone: a changed copy of the same file adds to its count.
            Song renamed = NewSong("张学友", "吻别 (live)");
            renamed.Path = wenbie.Path;
            sm.AddSong(renamed);
            sm.AddSong(NewSong("张学友", "一路上有你"));
            sm.AddSong(NewSong("王菲", "红豆"));
            sm.AddSong(NewSong("王菲", "红豆"));
            sm.AddSong(NewSong("王菲", "红豆"));
            sm.AddSong(NewSong("王菲", "传奇"));

            // There are four entries: 吻别 ×2, 一路上有你, 红豆 ×3 and 传奇.
            Assert.Equal(4, sm.GetAll().Count);
            Assert.Equal("吻别", sm.GetAll()[0].Song.SongName);
            Assert.Equal(2, sm.GetAll()[0].Frequency);

            var stars = sm.GetFavoriteStars();
            // The totals are 王菲 3+1=4 and 张学友 2+1=3, highest first.
            Assert.Equal(new[] { "王菲", "张学友" }, stars.Select(s => s.Song.Star));
            Assert.Equal(new[] { 4, 3 }, stars.Select(s => s.Frequency));

            // Returns 张学友's entries in the order they were first added.
            var songs = sm.GetSongsOfFavoriteStar(stars[1]);
            Assert.Equal(new[] { "吻别", "一路上有你" }, songs.Select(s => s.Song.SongName));

            foreach (var song in songs)
                sm.DeleteSong(song);
            // Once all of 张学友's entries are deleted, only 王菲 is left in the totals.
            Assert.Equal("王菲", Assert.Single(sm.GetFavoriteStars()).Song.Star);
        }

        [Fact]
        public void SavedHistoryLoads()
        {
            string path = NewPath();
            SongPlayedManager saved = SongPlayedManager.GetInstance(path);
            saved.AddSong(NewSong("王菲", "红豆"));
            saved.AddSong(NewSong("王菲", "红豆"));
            using (Stream stream = File.Create(path))
                new XmlSerializer(typeof(SongPlayedManager)).Serialize(stream, saved);

            // GetInstance on a path holding a saved history loads its count, title and path.
            SongPlayed loaded = Assert.Single(SongPlayedManager.GetInstance(path).GetAll());
            Assert.Equal(2, loaded.Frequency);
            Assert.Equal("红豆", loaded.Song.SongName);
            Assert.Equal(@"D:\ktv\红豆.mpg", loaded.Song.Path);
        }
    }
}
