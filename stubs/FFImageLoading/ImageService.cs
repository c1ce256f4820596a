// Stand-in for FFImageLoading: ImageService.Instance.LoadUrl(url).Preload() records the URL instead of downloading it.
using System.Collections.Generic;

namespace FFImageLoading
{
    public class ImageService
    {
        readonly List<string> _preloadedUrls = new List<string>();

        public static ImageService Instance { get; } = new ImageService();

        public IReadOnlyList<string> PreloadedUrls
        {
            get
            {
                lock (_preloadedUrls)
                    return _preloadedUrls.ToArray();
            }
        }

        public TaskParameter LoadUrl(string url) => new TaskParameter(this, url);

        internal void Preload(string url)
        {
            lock (_preloadedUrls)
                _preloadedUrls.Add(url);
        }
    }

    public class TaskParameter
    {
        readonly ImageService _service;

        internal TaskParameter(ImageService service, string url)
        {
            _service = service;
            Url = url;
        }

        public string Url { get; }

        /// <summary>
        /// Repeats are appended again, while FFImageLoading would serve them from its cache.
        /// </summary>
        public void Preload() => _service.Preload(Url);
    }
}
