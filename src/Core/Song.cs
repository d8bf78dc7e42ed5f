/*
 * Holds one song's metadata (name, singer, file path, duration, pinyin forms, audio track fields
 * and id) and groups songs into a titled, observable favorites list.
 */
using System;
using System.Collections.ObjectModel;

namespace KTVConsole2.Core
{
     public class Song : ICloneable
    {

        public string SongName { get; set; } = "";

        public string Star { get; set; } = "";

        public string Path { get; set; }

        public int Duration { get; set; }

        public string SongNamePinYin { get; set; } = "";

        public string SongNameJianPin { get; set; } = "";

        public string StarPinYin { get; set; } = "";

        public string StarJianPin { get; set; } = "";

        public int AudioCount { get; set; }

        public int CurrentAudioLeftOrRight { get; set; }

        public int Id { get; set; }

        /// <summary>
        /// Returns only SongName, so any list that shows a Song displays its name.
        /// </summary>
        public override string ToString()
        {
            return SongName;
        }

        /// <summary>
        /// Orders by SongName with string.CompareTo, so obj must be a Song; the class itself does
        /// not declare IComparable.
        /// </summary>
        public int CompareTo(object obj)
        {
            Song r = obj as Song;
            return this.SongName.CompareTo(r.SongName);
        }

        /// <summary>
        /// MemberwiseClone gives a new Song with the same property values, so setting a property on
        /// the copy leaves the original unchanged.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class FavoriteSongs
    {
        public string Title { get; set; }
        private ObservableCollection<Song> songs = new ObservableCollection<Song>();
        public ObservableCollection<Song> Songs { get { return songs; } set { songs = value; } }
    }
}
