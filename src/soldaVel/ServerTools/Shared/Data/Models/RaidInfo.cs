/*
 * Records one RAID array's name, error flag and state message, optionally tied to a customer.
 */
namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class RaidInfo : BaseGuidModel
    {
        public Customer? Customer { get; set; }
        public int?      CustomerId { get; set; }
        public string?   ArrayName { get; set; }
        public bool      HasError { get; set; }
        public string?   StateMessage { get; set; }
    }
}
