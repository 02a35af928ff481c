// Stand-in for Microsoft.AppCenter.Crashes (not served by the registry): a crash-report service
// that writes each tracked error to the error output.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine("Crashes.TrackError: " + exception);
        }
    }
}
