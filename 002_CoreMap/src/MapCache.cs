/*
 * Stores map tiles under one temporary root folder: CacheInitiate builds a cache that serves
 * stored PNG tiles before downloading, and the RemoveCache overloads delete a cache's subfolder by
 * id, by map visual, or for every visual in a collection. Creation and removal both read
 * CacheFolderPath, so it must not change between them.
 */
using System;
using System.IO;
using Core.Contract;
using Core.Contract.Interfaces;
using ThinkGeo.Core;
using ThinkGeo.UI.Wpf;

namespace Core.Map
{
    /// <summary>
    /// MapCache
    /// </summary>
    public static class MapCache
    {
        /// <summary>
        /// The cache folder path
        /// </summary>
        public static string CacheFolderPath = Path.Combine(Environment.GetEnvironmentVariable("TEMP") ?? string.Empty, "BasemapCore");

        /// <summary>
        /// Initiates the cache.
        /// </summary>
        /// <param name="cacheId">The cache identifier.</param>
        /// <returns></returns>
        public static FileRasterTileCache CacheInitiate(string cacheId)
        {
            if (!Directory.Exists(CacheFolderPath))
            {
                Directory.CreateDirectory(CacheFolderPath);
            }

            var tileCache = new FileRasterTileCache
            {
                CacheDirectory = CacheFolderPath,
                CacheId = cacheId,
                TileAccessMode = TileAccessMode.CacheFirstThenDownload,
                ImageFormat = RasterTileFormat.Png
            };

            return tileCache;
        }

        /// <summary>
        /// Removes the cache.
        /// </summary>
        /// <param name="cacheId">The cache identifier.</param>
        public static void RemoveCache(string cacheId)
        {
            try
            {
                // A null id makes Path.Combine throw inside this try, so it is ignored like a
                // failed delete, which leaves the tiles in place without telling the caller.
                var cachePath = Path.Combine(CacheFolderPath, cacheId);
                if (Directory.Exists(cachePath))
                {
                    Directory.Delete(cachePath, true);
                }
            }
            catch (Exception)
            {
                /* ignored */
            }
        }

        /// <summary>
        /// Removes the cache.
        /// </summary>
        /// <param name="source"></param>
        public static void RemoveCache(IMapVisual source)
        {
            RemoveCache(source.Id);
        }

        /// <summary>
        /// Removes the cache.
        /// </summary>
        public static void RemoveCache(this SourceCollection sources)
        {
            // Each item is cast to IMapVisual; one that isn't throws here, outside the catch in
            // RemoveCache.
            foreach (IMapVisual source in sources)
            {
                RemoveCache(source);
            }
        }
    }
}
