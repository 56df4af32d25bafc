// Replacement for the Spitfire calculation engine, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Spitfire.Contract.Hansen;

namespace Spitfire.Engine.Hansen
{
    /// <summary>Hansen accessibility: the destination weights discounted by a negative exponential of the journey cost.</summary>
    public class HansenCalc : IHansenCalc
    {
        public double Calculate(IEnumerable<(double weight, double cost)> destinations, double deterrence)
        {
            return destinations.Sum(d => d.weight * Math.Exp(-deterrence * d.cost));
        }
    }
}
