/*
 * Groups a customer's servers, each with a name, version and online flag, into one entry per
 * customer for an update listing.
 */
using System;
using System.Collections.Generic;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class CustomerForUpdateList
    {
        public int     CustomerId   { get; set; }
        public string  CustomerName { get; set; } = null!;

        /// <summary>
        /// Starts as an empty list, so a customer without servers yields an empty list rather than
        /// null.
        /// </summary>
        public List<CustomerServerForUpdateList> Servers { get; set; } = new();
    }

    public class CustomerServerForUpdateList
    {
        public Guid    ServerId { get; set; }
        public string  Name     { get; set; } = null!;
        public string  Version  { get; set; } = null!;
        public bool    Online   { get; set; }
    }
}
