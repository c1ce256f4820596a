/*
 * Checks the video URL converter against a local HTTP server serving HLS playlists. Serve answers
 * each request on a pool thread and releases served after every response. It holds the first
 * response until the test sets answer. This shows that Convert returns its input at once, and that
 * a later call returns the variant the converter chose. It also shows that a malformed or missing
 * playlist leaves the input unchanged.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ralrevel.Shared.Core.Converters;
using Xunit;

namespace Ralrevel.Tests.Rules
{
    public class PlaylistTests
    {
        [Fact]
        public void HaivisionConverter_PicksTheHighestBandwidthVideoStream_AndKeepsTheInputOnABadPlaylist()
        {
            // A probe listener on port 0 finds a free port. It is stopped before HttpListener
            // binds that port, which another process could take in between.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                var served = new SemaphoreSlim(0);
                var answer = new ManualResetEventSlim();
                // The loop ends when the listener stops listening or GetContext throws
                // HttpListenerException.
                Task.Run(() => Serve(listener, url, served, answer));
                var converter = new HaivisionVideoUrlConverter();
                string Convert(string path) => (string)converter.Convert(url + path, typeof(string), null, CultureInfo.InvariantCulture);

                // The binding gets the playlist's address at once, while the playlist is still being read.
                Assert.Equal(url + "master.m3u8", Convert("master.m3u8"));
                answer.Set();
                Assert.True(served.Wait(5000));
                // The choice is made in the background, so the test spins up to five seconds for a
                // changed result before asserting.
                SpinWait.SpinUntil(() => Convert("master.m3u8") != url + "master.m3u8", 5000);
                // Of the four variants, 9000000 has the highest bandwidth but lists only an audio
                // codec and no resolution. So the 2500000 entry at 1280x720 is expected over
                // 800000 and 1200000.
                Assert.Equal(url + "720.m3u8", Convert("master.m3u8"));
                foreach (var path in new[] { "broken.m3u8", "missing.m3u8" })
                {
                    Convert(path);
                    Assert.True(served.Wait(5000));
                    // Convert returns before the fetch ends, so after the response the test waits
                    // briefly for any update, then expects the original address back.
                    Thread.Sleep(200);
                    Assert.Equal(url + path, Convert(path));
                }
            }
        }

        private static void Serve(HttpListener listener, string url, SemaphoreSlim served, ManualResetEventSlim answer)
        {
            const string info = "#EXT-X-STREAM-INF:PROGRAM-ID=1,BANDWIDTH=";
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                // The broken playlist uses bare newlines and a non-numeric bandwidth; every other
                // path gets no body and a 404.
                var body = context.Request.Url.AbsolutePath == "/master.m3u8"
                    ? $"#EXTM3U\r\n{info}800000,RESOLUTION=640x360,CODECS=\"avc1.4d401e,mp4a.40.2\"\r\n{url}360.m3u8\r\n" +
                      $"{info}2500000,RESOLUTION=1280x720,CODECS=\"avc1.4d401f,mp4a.40.2\"\r\n{url}720.m3u8\r\n" +
                      $"{info}9000000,CODECS=\"mp4a.40.2\"\r\n{url}audio.m3u8\r\n" +
                      $"{info}1200000,RESOLUTION=960x540,CODECS=\"avc1.4d401f,mp4a.40.2\"\r\n{url}540.m3u8\r\n"
                    : context.Request.Url.AbsolutePath == "/broken.m3u8" ? $"#EXTM3U\n{info}fast,RESOLUTION=1280x720,CODECS=\"avc1\"\n{url}720.m3u8\n" : null;
                // The event stays set once signaled, so only the first response waits for the
                // test.
                answer.Wait(5000);
                context.Response.StatusCode = body == null ? 404 : 200;
                var bytes = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                served.Release();
            }
        }
    }
}
