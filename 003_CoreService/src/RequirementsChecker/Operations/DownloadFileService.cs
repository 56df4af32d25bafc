/*
 * Downloads a file from a link to a local path, reporting each stage through OperationBase's
 * progress helpers. Input is validated and internet availability checked, then a WebClient
 * download runs with token cancellation forwarded to it. The final progress reflects completion,
 * cancellation, no connection or a caught exception.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Core.Common;
using Core.Contract.RequirementsChecker.Operations;

namespace Core.Service.RequirementsChecker.Operations {
    public class DownloadFileService : OperationBase, IDownloadFileService {
        public virtual async Task<DownloadFileResult> DownloadAsync(DownloadFileInput input, CancellationToken token) {
			// Clears the history shared with OperationBase so each call's log starts empty.
			History.Clear();

            var result = new DownloadFileResult(input, ReportStarted(1d, "Checking internet connection..."));
            var validationResult = EnsureInputBeValid(input, new DownloadFileInputValidator());

            if (!validationResult.IsValid) {
                result.Progress = ReportInvalidInput(validationResult);
                return result;
            }

            result.Input = input;

            try {
                if (await EnvironmentService.IsInternetAvailableAsync()) {
                    using (var webClient = new WebClient()) {

                        // Registering CancelAsync on the token lets a cancellation request abort
                        // the running download; disposing the registration ends that link once the
                        // await returns.
                        using (var registration = token.Register(webClient.CancelAsync)) {
                            webClient.DownloadFileCompleted += (s, e) => {
                                // Only a download that neither failed nor was cancelled is marked
                                // completed.
                                if (e.Error == null && !e.Cancelled)
                                    result.Progress = ReportCompleted("Download completed successfully into " + input.DownloadedFilePath + ".");
                            };
                            webClient.DownloadProgressChanged += (s, e) => result.Progress = ReportProgress(100d, e.ProgressPercentage, "Downloading file...");

                            await webClient.DownloadFileTaskAsync(new Uri(input.DownloadLink), input.DownloadedFilePath);
                        }

                        result.Progress = token.IsCancellationRequested
                            ? ReportCancellationRequested()
                            : result.Progress;
                    }
                } else {
                    result.Progress = ReportInternalFailureOccurred("Could Complete operation, Internet connection is not available.");
                }

                return result;
            } catch (Exception e) {
                // A download cancelled through the token can end here as an exception, so the
                // token decides whether it is reported as a cancellation or as a failure.
                result.Progress = token.IsCancellationRequested
                    ? ReportCancellationRequested()
                    : ReportException(e);
            }

            return result;
        }
    }
}
