// Stand-in for System.Web.Optimization (the web optimization framework, which is not available here): bundles are
// named lists of files; Scripts.Render / Styles.Render write one <script> / <link> tag per included file that exists
// on disk, unbundled and unminified, as the real one does in debug mode.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public class Bundle
    {
        private readonly List<string> files = new List<string>();

        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; private set; }

        public Bundle Include(params string[] virtualPaths)
        {
            files.AddRange(virtualPaths);
            return this;
        }

        internal IEnumerable<string> Files
        {
            get { return files; }
        }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath)
        {
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath)
        {
        }
    }

    public class BundleCollection
    {
        private readonly Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>(StringComparer.OrdinalIgnoreCase);

        public void Add(Bundle bundle)
        {
            bundles[bundle.Path] = bundle;
        }

        public Bundle GetBundleFor(string bundleVirtualPath)
        {
            Bundle bundle;
            bundles.TryGetValue(bundleVirtualPath, out bundle);
            return bundle;
        }
    }

    public static class BundleTable
    {
        private static readonly BundleCollection bundles = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return bundles; }
        }

        /// <summary>
        /// One tag per existing file of the named bundles (a path that names no bundle stands for itself).
        /// </summary>
        internal static IHtmlString Render(string tagFormat, string[] paths)
        {
            StringBuilder tags = new StringBuilder();
            foreach (string path in paths)
            {
                Bundle bundle = Bundles.GetBundleFor(path);
                foreach (string file in bundle != null ? bundle.Files : new[] { path })
                {
                    if (File.Exists(HostingEnvironment.MapPath(file)))
                    {
                        tags.AppendFormat(tagFormat, HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute(file))).AppendLine();
                    }
                }
            }
            return new HtmlString(tags.ToString());
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return BundleTable.Render("<script src=\"{0}\"></script>", paths);
        }
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            return BundleTable.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
        }
    }
}
