using System;
using System.Collections.Generic;

namespace Core.Contract.Interfaces.Mvvm
{
    /// <summary>
    /// Wraps the file and folder dialogs; Filter and Projection carry state between calls.
    /// </summary>
    public interface IDialogService
    {
        string Filter { get; set; }

        /// <summary>
        /// Holds the result of the last dialog.
        /// </summary>
        bool DialogResult { get; set; }

        /// <summary>
        /// Holds the projection chosen when a dialog asks for one.
        /// </summary>
        int Projection { get; set; }

        /// <summary>
        /// Opens a <see cref="System.Windows.Forms.OpenFileDialog"/> for the selection of multiple files .
        /// </summary>
        /// <returns> the opened file path. </returns>
        IEnumerable<string> GetFiles(bool askForProjection = true, bool askForProjectionForEachFile = false);

        /// <summary>
        /// Single-file version of GetFiles; askForProjection decides whether the projection prompt
        /// appears.
        /// </summary>
        string GetFile(bool askForProjection = true);

        /// <summary>
        /// Returns the chosen save path; fileName and title default to empty strings.
        /// </summary>
        string Save(string fileName = "", string title = "", bool askForProjection = true);

        /// <summary>
        /// Opens a file dialog that also asks for a projection.
        /// </summary>
        string GetFileWithProjection();

        /// <summary>
        /// Opens a <see cref="System.Windows.Forms.FolderBrowserDialog"/> for the selection of a folder.
        /// </summary>
        /// <param name="stateGuid"> the unique identifer of the state to save/restore.</param>
        /// <param name="initDirectory"> the initial folder.</param>
        /// <param name="title"> the title of the inbox.</param>
        /// <returns> the opened folder path. </returns>
        string GetFolder(Guid? stateGuid = null, string initDirectory = default(string), string title = default(string));
    }
}
