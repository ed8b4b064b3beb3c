/*
 * Typed accessors for the embedded Resources.resx. Each property looks up its entry by name
 * through one lazily created ResourceManager and casts the result to Icon, Bitmap or string.
 */
using System.Drawing;
using System.Resources;

namespace miniAlert.Properties
{
    // 程序的图标、图片和提示文字（Resources.resx）
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and cached in resourceMan. The base name
                // must match the namespace-qualified name the .resx is embedded under, or every
                // lookup fails.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("miniAlert.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// GetObject returns null for a missing name, and the cast then gives null rather than
        /// throwing. An entry of another type makes the cast throw InvalidCastException.
        /// </summary>
        internal static Icon quasano { get { return (Icon)ResourceManager.GetObject("quasano"); } }
        internal static Icon ico274 { get { return (Icon)ResourceManager.GetObject("ico274"); } }
        internal static Icon quasano_disabled { get { return (Icon)ResourceManager.GetObject("quasano_disabled"); } }
        internal static Icon disabled { get { return (Icon)ResourceManager.GetObject("disabled"); } }
        internal static Bitmap loading { get { return (Bitmap)ResourceManager.GetObject("loading"); } }
        internal static Bitmap _327_Options_24x24_72 { get { return (Bitmap)ResourceManager.GetObject("_327_Options_24x24_72"); } }
        internal static Bitmap _126_Edit_24x24_72 { get { return (Bitmap)ResourceManager.GetObject("_126_Edit_24x24_72"); } }
        internal static Bitmap _112_RefreshArrow_Blue_24x24_72 { get { return (Bitmap)ResourceManager.GetObject("_112_RefreshArrow_Blue_24x24_72"); } }
        internal static Bitmap facebk { get { return (Bitmap)ResourceManager.GetObject("facebk"); } }
        /// <summary>
        /// GetString without a culture uses the current UI culture and falls back to the neutral
        /// resources.
        /// </summary>
        internal static string RELOGIN_SUCCESS { get { return ResourceManager.GetString("RELOGIN_SUCCESS"); } }
        internal static string CONNECTING_PLEASE_WAIT { get { return ResourceManager.GetString("CONNECTING_PLEASE_WAIT"); } }
        internal static string MINIALERT { get { return ResourceManager.GetString("MINIALERT"); } }
        internal static string TABLABEL_ONLINE_USER { get { return ResourceManager.GetString("TABLABEL_ONLINE_USER"); } }
    }
}
