// Replacement for the NetexFares library, written for this project from its callers.

namespace NetexFares.Core.Model
{
    /// <summary>
    /// A pass for a line, valid for a period (Duration, an xsd:duration such as P7D) at one price.
    /// </summary>
    public class FarePassModel
    {
        public string Name { get; set; }

        public string SalesOfferPackage { get; set; }

        public string Duration { get; set; }

        public string UserProfile { get; set; }

        public string OperatorRef { get; set; }

        public string LineRef { get; set; }

        public float Price { get; set; }
    }
}
