// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using GTFS.Entities;

namespace GTFS
{
    /// <summary>
    /// Reads the standard GTFS text files of a feed folder or zip file into a feed. Files that are
    /// missing leave their list empty; columns the model does not know are skipped.
    /// </summary>
    public class GTFSReader<T> where T : GTFSFeed, new()
    {
        /// <summary>
        /// Reads the feed at <paramref name="path"/>: a folder holding the text files or a zip of
        /// them (the files may sit in one folder inside the zip).
        /// </summary>
        public T Read(string path, CancellationToken cancellationToken = default)
        {
            var feed = new T();
            using (var source = new Source(path))
            {
                foreach (var property in typeof(T).GetProperties().Where(p => p.CanRead))
                {
                    var entityType = GetEntityType(property.PropertyType);
                    var list = entityType == null ? null : (IList)property.GetValue(feed);
                    if (list == null)
                    {
                        continue;
                    }

                    foreach (var entity in Read(source, entityType, cancellationToken))
                    {
                        list.Add(entity);
                    }
                }
            }

            return feed;
        }

        /// <summary>
        /// Reads the rows of one entity's file from the feed at <paramref name="path"/>.
        /// </summary>
        public IEnumerable<TEntity> ReadEntities<TEntity>(string path, CancellationToken cancellationToken = default) where TEntity : new()
        {
            using (var source = new Source(path))
            {
                return Read(source, typeof(TEntity), cancellationToken).Cast<TEntity>().ToList();
            }
        }

        private static Type GetEntityType(Type listType)
        {
            if (!listType.IsGenericType || listType.GetGenericTypeDefinition() != typeof(List<>))
            {
                return null;
            }

            var entityType = listType.GetGenericArguments()[0];
            return entityType.GetCustomAttribute<GTFSFileAttribute>() == null ? null : entityType;
        }

        private static IEnumerable<object> Read(Source source, Type entityType, CancellationToken cancellationToken)
        {
            var fileName = entityType.GetCustomAttribute<GTFSFileAttribute>().FileName;
            var fields = entityType.GetProperties()
                .Where(p => p.GetCustomAttribute<GTFSFieldAttribute>() != null)
                .ToDictionary(p => p.GetCustomAttribute<GTFSFieldAttribute>().Name, StringComparer.OrdinalIgnoreCase);
            var result = new List<object>();
            using (var reader = source.Open(fileName))
            {
                if (reader == null)
                {
                    return result;
                }

                PropertyInfo[] columns = null;
                int line = 0;
                foreach (var record in GTFSCsv.ReadRecords(reader))
                {
                    line++;
                    if (columns == null)
                    {
                        columns = record.Select(name => fields.TryGetValue(name.Trim(), out var p) ? p : null).ToArray();
                        continue;
                    }

                    cancellationToken.ThrowIfCancellationRequested();
                    var entity = Activator.CreateInstance(entityType);
                    for (int i = 0; i < columns.Length && i < record.Count; i++)
                    {
                        if (columns[i] == null)
                        {
                            continue;
                        }

                        try
                        {
                            columns[i].SetValue(entity, GTFSFieldConverter.Parse(record[i], columns[i].PropertyType));
                        }
                        catch (Exception e) when (e is FormatException || e is OverflowException)
                        {
                            throw new FormatException($"{fileName}, record {line}: '{record[i]}' is not a valid {columns[i].GetCustomAttribute<GTFSFieldAttribute>().Name}.", e);
                        }
                    }

                    result.Add(entity);
                }
            }

            return result;
        }

        /// <summary>
        /// The text files of a feed folder or zip, found by file name.
        /// </summary>
        private sealed class Source : IDisposable
        {
            private readonly string _folder;
            private readonly ZipArchive _zip;

            public Source(string path)
            {
                if (Directory.Exists(path))
                {
                    _folder = path;
                }
                else if (File.Exists(path))
                {
                    _zip = ZipFile.OpenRead(path);
                }
                else
                {
                    throw new FileNotFoundException($"No GTFS folder or zip file at '{path}'.", path);
                }
            }

            public TextReader Open(string fileName)
            {
                if (_folder != null)
                {
                    var file = Path.Combine(_folder, fileName);
                    return File.Exists(file) ? new StreamReader(file) : null;
                }

                var entry = _zip.Entries.FirstOrDefault(e => string.Equals(e.Name, fileName, StringComparison.OrdinalIgnoreCase));
                return entry == null ? null : new StreamReader(entry.Open());
            }

            public void Dispose()
            {
                _zip?.Dispose();
            }
        }
    }
}
