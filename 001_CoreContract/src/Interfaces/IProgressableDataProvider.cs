/*
 * Holds a progress descriptor type and an extension that initialises a filterable source and then
 * each of its sectors on a thread-pool task, posting a busy notification per sector.
 */
namespace Core.Contract.Interfaces
{
    using System.Threading.Tasks;
    using Core.Contract.Controls.Notification;
    using Core.Contract.Sources;
    using Core.Themes.Controls.Notification;
    using System;
    using Core.Contract.Extensions;

    public class ProgressInfo
    {
        public IDataProcessor DataProcessor { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }
    }

    public static class FilterableExtension
    {
        public static Task InitializeAllSectorsAsync(this IFilterable iFilterable)
        {
            return Task.Run(() =>
            {
                // Only VectorSource instances are initialised; any other IFilterable completes the
                // task at once with nothing done.
                if (!(iFilterable is VectorSource vectorSource))
                {
                    return;
                }

                vectorSource.Initialise();
                // One Guid is shared by every per-sector busy message and by the final release, so
                // the release targets the same identifier the messages used.
                var guid = Guid.NewGuid();
                try
                {
                    foreach (var sector in iFilterable.Sectors)
                    {
                        NotificationHelper.NotifyBusy(guid, $"Initializing {vectorSource.DisplayName}: {sector.DisplayName}");
                        sector.Initialise();
                    }
                }
                finally
                {
                    NotificationHelper.ReleaseBusy(guid);
                }
            });

        }

    }
}
