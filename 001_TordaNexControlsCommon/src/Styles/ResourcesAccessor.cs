/*
 * Gives code outside the visual tree shared resources by key from a dictionary that merges the
 * library's Styles/Colors.xaml pack resource. The dictionary is built on first use.
 */
using TordaNex.Utilities.Common;

using System.Windows;

namespace TordaNex.Controls.Common.Styles
{
    public static class ResourcesAccessor
    {
        private static ResourceDictionary s_resources;

        public static ResourceDictionary Resources
        {
            get
            {
                if (s_resources == null)
                {
                    s_resources = new ResourceDictionary();
                    s_resources.MergedDictionaries.Add(new ResourceDictionary()
                    {
                        Source = XUri.MakePackUri("Styles/Colors.xaml", typeof(ResourcesAccessor)),
                    });
                }
                return s_resources;
            }
        }

        /// <summary>
        /// Reads through the dictionary indexer, so the first lookup also builds and loads the
        /// merged dictionary.
        /// </summary>
        public static object Get(string key) => Resources[key];
    }
}
