/*
 * Describes a shape-file merge: each source file mapped to its vector type, the destination path,
 * and whether to build an index. The constructor loads and opens every listed file to read its
 * shape type, so each must exist and be readable before the args can be built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core.Common.Enumerations;
using Core.Contract.Helpers;
using ThinkGeo.Core;

namespace Core.Contract.IExporter
{
    public class MergeShapeFilesArgs : EventArgs
    {
        public bool CreateIndex;
        public Dictionary<string, VectorType> ShapeFiles;
        public string DestinationPath;

        public MergeShapeFilesArgs(IEnumerable<string> shapeFilesList, string destinationPath, bool createIndex = true)
        {
            InitiateVectorType(shapeFilesList);
            DestinationPath = destinationPath;
            CreateIndex = createIndex;
        }

        private void InitiateVectorType(IEnumerable<string> shapeFilesList)
        {
            ShapeFiles = new Dictionary<string, VectorType>();
            foreach (var file in shapeFilesList)
            {
                var fileFL = ShapeFileHelper.Load(file, FileAccess.Read);
                if (!fileFL.IsOpen)
                    fileFL.Open();

                try
                {
                    // Dictionary.Add throws ArgumentException if the same path appears twice in the
                    // list.
                    ShapeFiles.Add(file, ShapeFileHelper.GetType(fileFL.GetShapeFileType()));
                }
                finally
                {
                    fileFL.Close();
                }
            }
        }
    }
}
