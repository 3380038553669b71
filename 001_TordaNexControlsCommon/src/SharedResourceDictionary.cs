/*
 * Caches the first dictionary loaded for each source Uri. Every later dictionary given the same
 * Uri merges that cached instance instead, so each shared style file is parsed only once per
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace TordaNex.Controls.Common
{
    public class SharedResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// ThreadStatic gives each thread its own cache. A field initializer would run only on the
        /// first thread, so the getter creates the cache lazily.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<Uri, ResourceDictionary>
            s_sharedDictionaries;

        private static Dictionary<Uri, ResourceDictionary> SharedDictionaries
        {
            get
            {
                return s_sharedDictionaries ??
                    (s_sharedDictionaries =
                    new Dictionary<Uri, ResourceDictionary>());
            }
        }

        public Uri Source
        {
            get
            {
                return _sourceUri;
            }
            set
            {
                _sourceUri = value;

                // If this dictionary is not already loaded, load it and add
                // it to the cache.
                if (!SharedDictionaries.TryGetValue(value, out
                    ResourceDictionary dictionary))
                {
                    base.Source = value;
                    // Add this to the cache
                    SharedDictionaries.Add(value, this);
                }
                else
                {
                    // This dictionary has already been loaded, so merge it in.
                    this.MergedDictionaries.Add(dictionary);
                }
            }
        }
        private Uri _sourceUri;
    }
}
