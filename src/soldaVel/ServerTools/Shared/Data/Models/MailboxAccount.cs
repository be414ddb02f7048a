/*
 * Stores a mailbox address and its password, optionally tied to a customer by CustomerId.
 */
namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class MailboxAccount : BaseGuidModel
    {
        public Customer? Customer { get; set; }
        public int?      CustomerId { get; set; }
        public string?   MailAddress { get; set; }
        public string?   Password { get; set; }
    }
}
