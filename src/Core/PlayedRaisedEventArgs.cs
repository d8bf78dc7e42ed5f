/*
 * Carries no data; PlayedRaised is raised with the shared Empty.
 */
using System;

namespace KTVConsole2.Core
{
    public class PlayedRaisedEventArgs:EventArgs
    {
        public static new readonly PlayedRaisedEventArgs Empty = new PlayedRaisedEventArgs();
    }
}
