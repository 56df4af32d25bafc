// Replacement for the NetexFares library, written for this project from its callers.
using System;
using System.Collections.Generic;
using NetexFares.XmlModel.Model.Netex;

namespace NetexFares.XmlModel
{
    /// <summary>
    /// Reads and writes NeTEx publication deliveries and checks NeTEx files.
    /// </summary>
    public interface INetexSerializer
    {
        PublicationDelivery Deserialize(string path);

        void Serialize(PublicationDelivery delivery, string path);

        /// <summary>
        /// Checks a NeTEx file; returns the errors and the warnings found.
        /// </summary>
        (IEnumerable<Exception>, IEnumerable<Exception>) SchemaChecker(string path);
    }
}
