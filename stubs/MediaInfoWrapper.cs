// Replacement for the MediaInfoWrapper library, which no registry here serves: the audio streams
// of a file and their durations, read from the mediainfo command (Debian's package mediainfo, the
// MediaInfo CLI on Windows), which must be on PATH.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace MediaInfoWrapper
{
    public class MediaInfo
    {
        public int AudioCount { get { return Audio.Count; } }

        public List<AudioStream> Audio { get; private set; }

        public MediaInfo(string file)
        {
            Audio = new List<AudioStream>();
            ProcessStartInfo psi = new ProcessStartInfo("mediainfo", "\"--Inform=Audio;%Duration%|\" \"" + file + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.CreateNoWindow = true;
            string output;
            using (Process p = Process.Start(psi))
            {
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            // "%Duration%|" for each audio stream, then a line end: "3028|3028|" is two streams.
            // mediainfo may give milliseconds with decimals, so they are rounded.
            string[] durations = output.Split('|');
            for (int i = 0; i < durations.Length - 1; i++)
            {
                double ms;
                double.TryParse(durations[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out ms);
                Audio.Add(new AudioStream { Duration = ((long)Math.Round(ms)).ToString(CultureInfo.InvariantCulture) });
            }
        }
    }

    public class AudioStream
    {
        /// <summary>
        /// Whole milliseconds, as a string.
        /// </summary>
        public string Duration { get; set; }
    }
}
