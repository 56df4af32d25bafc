// Replacement for the Spitfire engine's contract, written for this project from its callers.
using System.Collections.Generic;

namespace Spitfire.Contract.Hansen
{
    /// <summary>Hansen accessibility of one origin.</summary>
    public interface IHansenCalc
    {
        /// <summary>Sum over the destinations of weight * exp(-deterrence * cost).</summary>
        double Calculate(IEnumerable<(double weight, double cost)> destinations, double deterrence);
    }
}
