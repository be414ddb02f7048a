/*
 * Customer fields for display. Unlike Customer, the strings are declared non-nullable, yet they
 * start as null until they are set.
 */
namespace soldaVel.ServerTools.Shared.Data.Models.CrmApi
{
    public class CustomerForDisplay
    {
        public int Id { get; set; }
        public string Name { get; set; } = null!;
        public string ZipCity { get; set; } = null!;
        public string MandateName { get; set; } = null!;
    }
}
