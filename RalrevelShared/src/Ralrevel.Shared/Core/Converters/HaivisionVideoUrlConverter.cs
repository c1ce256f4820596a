/*
 * Turns an HLS master playlist URL into the URL of its highest-bandwidth variant stream. Results
 * are cached per playlist URL.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Ralrevel.Shared.Models.Watch;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Converters
{
    // The playlist is read off the UI thread: until its stream is picked (or when it can't be read), the playlist's own address is the source.
    public class HaivisionVideoUrlConverter : IValueConverter
    {
        /// <summary>
        /// Shared across every converter instance: each playlist URL gets one download task, which
        /// later calls reuse.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Task<string>> Streams = new ConcurrentDictionary<string, Task<string>>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string url))
                return value;
            var stream = Streams.GetOrAdd(url, playlist => Task.Run(() => PickStream(playlist)));
            // The picked stream is returned only when a later Convert call finds the task already
            // finished. This method does not trigger that later call itself.
            return stream.IsCompleted ? stream.Result : value;
        }

        private static async Task<string> PickStream(string playlist)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // Trimming removes the '\r' left by CRLF line endings.
                    var lines = (await client.GetStringAsync(playlist)).Split('\n').Select(line => line.Trim()).ToList();
                    // Each #EXT-X-STREAM-INF line is parsed together with the line after it, which
                    // holds the variant's URI. For example, with variants at 800000 and 2500000
                    // bandwidth, the 2500000 one wins. If no variant parses, First throws and the
                    // catch below handles it.
                    return lines
                        .Select((line, i) => line.StartsWith("#EXT-X-STREAM-INF") && i + 1 < lines.Count ? HaivisionStreamSource.Parse(line, lines[i + 1]) : null)
                        .Where(source => source != null)
                        .OrderByDescending(source => source.Bandwidth)
                        .First().StreamUri.AbsoluteUri;
                }
            }
            catch (Exception)
            {
                // Dropping the failed entry lets a later Convert call try the download again.
                Streams.TryRemove(playlist, out _);
                return playlist;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
