/*
 * A serializable container for a result table: the header names of its columns and the list of
 * result rows, with no change notification. Items starts as null until a list is assigned.
 */
using System;
using System.Collections.Generic;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class ResultReport
    {
        public string ResultHeaderName { get; set; }

        public string OriginHeaderName { get; set; }

        public string DestinationHeaderName { get; set; }

        public string CostColumnHeaderName { get; set; }

        public string IgnoreColumnHeaderName { get; set; }

        public List<ResultReportItem> Items { get; set; }        
    }
}
