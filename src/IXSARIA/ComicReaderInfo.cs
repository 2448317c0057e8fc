/*
 * Carries the comic address that ComicReader's Init loads into its web view.
 */
namespace IXSARIA {
    using Framework.UI;

    public class ComicReaderInfo : IViewInfo
    {
        public string url = string.Empty;
        public ComicReaderInfo(string url)
        {
            this.url = url;
        }
    }
}
