/*
 * Holds a customer's integer key, name, mandate and zip-city text, plus an UpdateRelevant flag.
 * Several models point to it through CustomerId.
 */
using System.ComponentModel.DataAnnotations;
 

namespace soldaVel.ServerTools.Shared
{
    public class Customer
    {
        public int Id { get; set; }
 
        public string? Name { get; set; }
 
        public string? MandateName { get; set; }
 
        public string? ZipCity { get; set; }
        public bool UpdateRelevant { get; set; }
    }
}
