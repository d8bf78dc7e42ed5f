/*
 * Keeps a play count per song, matched by file path, and persists the whole manager as XML.
 * GetInstance deserializes the manager from XmlFilePath when that file exists, else starts empty;
 * the path overload first replaces the shared static path, which SaveToXml later writes to.
 * AddSong stores a clone with count 1 or raises an existing count. The query methods rank singers
 * and their songs by count.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using KTVConsole2.Util;
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace KTVConsole2.Core
{
    public class SongPlayedManager
    {
        /// <summary>
        /// Static and shared: GetInstance reads from this path and SaveToXml writes to it, so
        /// setting it through the overload redirects both.
        /// </summary>
        public static string XmlFilePath = "songplayed.xml";

        private ObservableCollection<SongPlayed> allFavoriteSongs;

        private SongPlayedManager()
        {
            allFavoriteSongs = new ObservableCollection<SongPlayed>();
        }
        public static SongPlayedManager GetInstance()
        {
            if (File.Exists(XmlFilePath))
                return Util.Util.XmlDeserialize<SongPlayedManager>(XmlFilePath);
            return new SongPlayedManager();
        }
        public static SongPlayedManager GetInstance(string xmlFilePath)
        {
            XmlFilePath = xmlFilePath;
            return GetInstance();
        }
        /// <summary>
        /// Public get and set let XmlSerializer write this list out and fill it back in.
        /// </summary>
        public ObservableCollection<SongPlayed> AllFavoriteSongs { get { return allFavoriteSongs; } set { allFavoriteSongs = value; } }
        public void AddSong(Song song)
        {
            // Matching is by Path only, so two Song objects with the same path share one count
            // even if their names differ.
            SongPlayed found = FindSongPlayed(song);
            if (found == null)
            {
                //it is not found, so create it, with frequency of 1, and add it
                found = new SongPlayed();
                found.Frequency = 1;
                // A clone is stored, so later edits to the caller's Song do not alter the saved
                // record.
                found.Song = song.Clone() as Song;
                allFavoriteSongs.Add(found);
            }
            else
            {
                found.Frequency ++;
                return;
            }
        }

        public void DeleteSong(SongPlayed songToDelete)
        {
            allFavoriteSongs.Remove(songToDelete);
        }

        public ObservableCollection<SongPlayed> GetAll()
        {
            return this.allFavoriteSongs;
        }
        public ObservableCollection<SongPlayed> GetFavoriteStars()
        {
            // Groups by singer, sums the counts of that singer's songs, and keeps the group's
            // first song to carry the singer; e.g. songs A (3) and B (2) by one singer give one
            // entry with Song A and Frequency 5.
            IEnumerable<SongPlayed> query = from a in allFavoriteSongs
                                            group a by a.Song.Star
                                                into grouped
                                                select new SongPlayed()
                                                {
                                                    Song = grouped.First().Song,
                                                    Frequency = grouped.Sum(p => p.Frequency)
                                                } into a
                                                orderby a.Frequency descending
                                                select a;

                return new ObservableCollection<SongPlayed>(query);
            
        }

        /// <summary>
        /// Returns the entries whose singer equals favoriteStar's singer, most played first; an
        /// item from GetFavoriteStars fits here since it carries a Song with that singer.
        /// </summary>
        public ObservableCollection<SongPlayed> GetSongsOfFavoriteStar(SongPlayed favoriteStar)
        {
            var query = from s in allFavoriteSongs
                        where s.Song.Star == favoriteStar.Song.Star
                        orderby s.Frequency descending
                        select s;
            return new ObservableCollection<SongPlayed>(query);
        }

        class DistinctStars : IEqualityComparer<Song>
        {
            public bool Equals(Song x, Song y)
            {
                if (x.Star == y.Star) return true;
                return false;
            }

            public int GetHashCode(Song obj)
            {
                return obj.GetHashCode();
            }
        }

        public void SaveToXml()
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            string filePath = XmlFilePath;
            // FileMode.Create truncates the file first, so a failed write would leave a partial
            // file; the catch closes the stream and deletes it before showing the message.
            using (Stream stream = File.Open(filePath, FileMode.Create, FileAccess.Write))
            {
                try
                {
                    serializer.Serialize(stream, this);
                }
                catch (Exception ex)
                {
                    stream.Close();
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (IOException) { }
                    Util.Util.TellUser(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns null when no entry has the song's path, else the first match.
        /// </summary>
        private SongPlayed FindSongPlayed(Song song)
        {
            var query = from a in allFavoriteSongs
                        where a.Song.Path == song.Path
                        select a;
            if (query.Count() == 0) return null;
            return query.First();
        }
    }

    public class SongPlayed
    {
        public int Frequency { get; set; }
        public Song Song { get; set; }
    }
}
