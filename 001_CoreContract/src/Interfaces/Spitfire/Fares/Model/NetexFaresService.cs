/*
 * Data shapes for fare export: a validation result that lists errors and warnings for one file
 * address, search criteria for route headers, and a route header row with its fare counts.
 */
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Core.Contract.Extensions;

namespace Core.Contract.Interfaces.Spitfire.Fares.Model
{
    public struct NetexExporterSchemaValidation
    {
        public IEnumerable<Exception> Errors { get; }

        public IEnumerable<Exception> Warnings { get; }

        public string FileAddress { get; }

        /// <summary>
        /// As a struct, a default instance has null Errors, Warnings and FileAddress, so readers
        /// cannot assume the sequences exist.
        /// </summary>
        public NetexExporterSchemaValidation(string fileAddress, IEnumerable<Exception> errors, IEnumerable<Exception> warnings)
        {
            this.FileAddress = fileAddress;
            this.Errors = errors;
            this.Warnings = warnings;
        }
    }

    public class RouteHeaderSearchParameter
    {
        public int PtNetworkId { get; set; }

        public string ServiceNumber { get; set; }

        public string ServiceOperatorId { get; set; }

        public string RouteHeaderCode { get; set; }

        /// <summary>
        /// Nullable, unlike IsSuspended on the result row, so this criterion has a third, unset
        /// state.
        /// </summary>
        public bool? IsSuspendedItem { get; set; }
    }

    /// <summary>
    /// Flat row that combines identifiers, display fields and the counts of fare passes and user
    /// tickets for one route header.
    /// </summary>
    public class RouteHeaderWithFareCount
    {
        public int PtNetworkId { get; set; }

        public int ServiceId { get; set; }

        public int RouteHeaderId { get; set; }

        public int FarePassCount { get; set; }

        public int FareUserTicketCount { get; set; }

        public string ServiceNumber { get; set; }

        public string ServiceOperatorId { get; set; }

        public string RouteHeaderCode { get; set; }

        public string RouteHeaderDirection { get; set; }

        public bool IsSuspended { get; set; }
    }
}
