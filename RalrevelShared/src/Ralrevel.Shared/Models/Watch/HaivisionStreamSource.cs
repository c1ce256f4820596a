/*
 * Parses one stream variant description and its URL into resolution, bandwidth and absolute URI.
 * Any missing or malformed part gives null instead of an exception.
 */
namespace Ralrevel.Shared.Models.Watch
{
    using System;
    using System.Text.RegularExpressions;

    internal class HaivisionStreamSource
    {
        public HaivisionStreamSource(int resolutionWidth, int resolutionHeight, int bandwidth, Uri streamUrl)
        {
            ResolutionWidth = resolutionWidth;
            ResolutionHeight = resolutionHeight;
            Bandwidth = bandwidth;
            StreamUri = streamUrl;
        }

        public int ResolutionWidth { get; }

        public int ResolutionHeight { get; }

        public int Bandwidth { get; }

        public Uri StreamUri { get; }

        public static HaivisionStreamSource Parse(string streamInfo, string streamUrl)
        {
            // Whitespace-only info, or a URL that is not absolute, ends parsing before any regex
            // runs.
            if (string.IsNullOrWhiteSpace(streamInfo) || !Uri.TryCreate(streamUrl, UriKind.Absolute, out var uri))
            {
                return null;
            }

            // Both captures are greedy, so each runs to the last matching terminator in the line.
            // The order BANDWIDTH, RESOLUTION, CODECS is required.
            var bandwidthRegex = new Regex(@"BANDWIDTH=(.*),RESOLUTION");
            var resolutionRegex = new Regex(@"RESOLUTION=(.*),CODECS");
            var bandwidthMatch = bandwidthRegex.Match(streamInfo);
            var resolutionMatch = resolutionRegex.Match(streamInfo);

            // When a pattern is absent, group 1 is an empty string, so TryParse fails and null is
            // returned.
            if (bandwidthMatch.Groups.Count == 0 || resolutionMatch.Groups.Count == 0 || !int.TryParse(bandwidthMatch.Groups[1].ToString(), out var bandwidth))
            {
                return null;
            }

            // For example, RESOLUTION=1280x720,CODECS gives width 1280 and height 720; 1280x720x2
            // splits into three parts and is rejected.
            var resolutions = resolutionMatch.Groups[1].ToString().Split('x');

            if (resolutions.Length != 2 || !int.TryParse(resolutions[0], out var resolutionWidth) || !int.TryParse(resolutions[1], out var resolutionHeight))
            {
                return null;
            }

            return new HaivisionStreamSource(resolutionWidth, resolutionHeight, bandwidth, uri);
        }
    }
}
