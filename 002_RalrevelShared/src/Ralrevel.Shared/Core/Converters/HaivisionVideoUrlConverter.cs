using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Ralrevel.Shared.Models.Watch;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Converters
{
    public class HaivisionVideoUrlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var lines = client.GetStringAsync((string)value).GetAwaiter().GetResult().Split('\n').Select(line => line.Trim()).ToList();
                    return lines
                        .Select((line, i) => line.StartsWith("#EXT-X-STREAM-INF") && i + 1 < lines.Count ? HaivisionStreamSource.Parse(line, lines[i + 1]) : null)
                        .Where(source => source != null)
                        .OrderByDescending(source => source.Bandwidth)
                        .First().StreamUri.AbsoluteUri;
                }
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
