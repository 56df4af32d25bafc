// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Basemap.IO.Core.Extensions
{
    /// <summary>Enumeration that stops with OperationCanceledException once a token is cancelled.</summary>
    public static class EnumerableExtensions
    {
        /// <summary>Yields the items while the token is not cancelled; throws OperationCanceledException when it is.</summary>
        public static IEnumerable<T> WithCancellation<T>(this IEnumerable<T> source, CancellationToken cancellationToken)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            foreach (var item in source)
            {
                cancellationToken.ThrowIfCancellationRequested();
                yield return item;
            }

            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>Runs the action on each item, checking the token before each one.</summary>
        public static void ForeachWithCancellation<T>(this IEnumerable<T> source, Action<T> action, CancellationToken cancellationToken)
        {
            foreach (var item in source.WithCancellation(cancellationToken))
            {
                action(item);
            }
        }
    }
}
