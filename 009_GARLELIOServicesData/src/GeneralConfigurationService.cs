/*
 * Resolves the application's per-user, machine-wide and temporary folders, each as a "Spitfire"
 * subfolder, and builds file paths inside them. Every folder getter creates its folder through the
 * injected directory service when it is missing, so the settings, projection and projects paths
 * and the path helpers always point into an existing folder. The geocoder database path is
 * different: it is read as text from a file in the machine-wide folder.
 */
using System;
using System.IO;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Data.IO;
using Core.Contract.Properties;

namespace GARLELIO.Services.Data
{
	public class GeneralConfigurationService : IGeneralConfigurationService
	{
		public const string GeocoderDatabaseFilePathName = "GeocoderDatabaseFilePath.txt";
		/// <summary>
		/// Captured once at construction, so a later change to the process temp path is not picked
		/// up by this instance.
		/// </summary>
		private readonly string _tempFolder;

		public GeneralConfigurationService(IDirectoryService directoryService, IEnvironmentService environmentService, IFileService fileService)
		{
			DirectoryService = directoryService;
			EnvironmentService = environmentService;
			_tempFolder = System.IO.Path.GetTempPath(); 
			FileService = fileService;
		}

		protected IDirectoryService DirectoryService { get; }
		protected IEnvironmentService EnvironmentService { get; }
		protected IFileService FileService { get; set; }

		/// <summary>
		/// Checks before creating so an existing folder is left alone; every folder property read
		/// calls this, so each read costs a directory lookup.
		/// </summary>
		protected void CreateFolderIfNotExist(string folderPath)
		{
			if (!DirectoryService.Exists(folderPath))
			{
				DirectoryService.CreateDirectory(folderPath);
			}
		}

		public string ApplicationDataFolder
		{
			get
			{
				var value = System.IO.Path.Combine(
					EnvironmentService.GetFolderPath(
						System.Environment.SpecialFolder.ApplicationData)
						, "Spitfire");
				CreateFolderIfNotExist(value);
				return value;
			}
		}

		public string CommonApplicationDataFolder
		{
			get
			{
				var value = System.IO.Path.Combine(
					EnvironmentService.GetFolderPath(
						System.Environment.SpecialFolder.CommonApplicationData),
					"Spitfire");
				CreateFolderIfNotExist(value);
				return value;
			}
		}

		public string TempApplicationDataFolder
		{
			get
			{
				var value = System.IO.Path.Combine(_tempFolder, "Spitfire");
				CreateFolderIfNotExist(value);
				return value;
			}
		}
		
		/// <summary>
		/// Returns whatever FileService.ReadAllText yields for the pointer file; any exception,
		/// such as a missing file or folder, becomes an empty string, and unlike the folder
		/// properties this never creates the folder.
		/// </summary>
		public string GeoCoderDatabaseFilePath
		{
			get
			{
				try
				{
					return FileService.ReadAllText(System.IO.Path.Combine(
						EnvironmentService.GetFolderPath(
							System.Environment.SpecialFolder.CommonApplicationData),
						"Spitfire", GeocoderDatabaseFilePathName));
				}
				catch
				{
					return String.Empty;
				}
			}
		}

		public string SettingsFilePath
		{
			get { return GetFullApplicationDataFilePath(Settings.Default.SettingsFilename); }
		}


		public string ProjectionFilePath
		{
			get { return GetFullApplicationDataFilePath(Settings.Default.ProjectionFileName); }
		}

		public string ProjectsFilePath
		{
			get { return GetFullApplicationDataFilePath(Settings.Default.ProjectsFileName); }
		}


        /// <summary>
        /// Path.Combine returns filePath unchanged when it is rooted, e.g. "C:\x.txt" ignores the
        /// data folder, though reading ApplicationDataFolder still creates that folder.
        /// </summary>
        public string GetFullApplicationDataFilePath(string filePath)
		{
			return System.IO.Path.Combine(ApplicationDataFolder, filePath);
		}

		public string GetSharedFullApplicationDataFilePath(string filePath)
		{
			return System.IO.Path.Combine(CommonApplicationDataFolder, filePath);
		}


		public string GetTempFullPath(string path)
		{
			return System.IO.Path.Combine(TempApplicationDataFolder, path);
		}


	}
}
