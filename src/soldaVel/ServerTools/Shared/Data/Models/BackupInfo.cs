/*
 * Records whether a backup succeeded, optionally tied to a customer by a nullable CustomerId.
 */
namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class BackupInfo : BaseGuidModel
    {
        public Customer? Customer { get; set; }
        public int?      CustomerId { get; set; }
        public bool      Successfull { get; set; }
    }
}
