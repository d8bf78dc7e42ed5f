using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace KTVConsole2.Util
{
    /// <summary>
    /// The shape of ProgressBar.SetValue, through which the scan reports its progress.
    /// </summary>
    public delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);

    public static class Util
    {
        /// <summary>
        /// Reads a file written by XmlSerializer, such as KtvEngine.SaveToXML writes.
        /// </summary>
        public static T XmlDeserialize<T>(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (Stream stream = File.OpenRead(path))
            {
                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Shows the message with OK and Cancel and returns the user's choice.
        /// </summary>
        public static MessageBoxResult TellUser(string message)
        {
            return MessageBox.Show(message, "点歌台", MessageBoxButton.OKCancel);
        }
    }
}
