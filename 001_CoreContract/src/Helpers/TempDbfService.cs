/*
 * Finds the dBase table beside a shapefile and returns it directly when its name is short.
 * Otherwise it returns a copy under the temp folder whose name is cut to six characters plus .dbf.
 * Each copy lives in a subfolder named after the full table name and is reused unless refresh is
 * set.
 */
using System;
using System.IO;
using System.Linq;

namespace Core.Contract.Helpers
{
    public class TempDbfService
    {
        private const int MaxLenghtOfDbfFile = 7;

        public static string GetDbfFile(string shapeFilename, bool refresh=false)
        {
            var dbfFilename = Path.GetFileNameWithoutExtension(shapeFilename)+".dbf";
            var directoryName = Path.GetDirectoryName(shapeFilename);
            // Path.GetDirectoryName yields null for a root path, so such input is rejected here.
            if(directoryName == null)
                throw new DirectoryNotFoundException();
            var originalDbfFilename = Path.Combine(directoryName, dbfFilename);
            if (!File.Exists(originalDbfFilename))
                throw new FileNotFoundException("dbf file doesn't exist");

            // The length includes .dbf, so only names of up to three characters before the
            // extension are used in place; abc.dbf stays, while roads_network.dbf becomes
            // roads_.dbf in the temp copy.
            if (dbfFilename.Length <= MaxLenghtOfDbfFile)
                return originalDbfFilename;
            
            return GetTempShapePath(originalDbfFilename, refresh);
        }

        private static string GetTempShapePath(string dbfFilename, bool refresh=false)
        {
            if (dbfFilename != null)
            {
                var dir = Directory.CreateDirectory(Path.Combine(TempFolderHelper.Folder, Path.GetFileNameWithoutExtension(dbfFilename)));
                var shapefileName = Path.GetFileNameWithoutExtension(dbfFilename);
                if (shapefileName != null)
                {
                    var tempDbffilename = shapefileName.Substring(0, Math.Min(6, shapefileName.Length)) + ".dbf";
                    var shapeFile = Path.Combine(dir.FullName, tempDbffilename);
                    // With refresh the old copy is deleted and copied again; without it an
                    // existing copy is returned untouched.
                    if (refresh && File.Exists(shapeFile))
                    {
                        File.Delete(shapeFile);
                    }
                    else if (File.Exists(shapeFile))
                    {
                        return shapeFile;
                    }

                    File.Copy(dbfFilename, shapeFile);
                    return shapeFile;
                }
            }
            throw new FileNotFoundException();
        }
    }
}
