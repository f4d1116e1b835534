using System.Web.Optimization;

namespace MineRo
{
    /// <summary>
    /// Registers a module's style and script bundles, so that its views can render them by bundle path.
    /// </summary>
    public static class ModuleBundles
    {
        public static void RegisterScriptBundle(ScriptBundle bundle, string module, int order)
        {
            BundleTable.Bundles.Add(bundle);
        }

        public static void RegisterStyleBundle(StyleBundle bundle, string module, int order)
        {
            BundleTable.Bundles.Add(bundle);
        }
    }
}
