/*
 * Request for adding a mailbox in which every field, including the flags and the quota, is a
 * nullable string. The underscored names stand as written, so renaming a property changes its
 * serialized name.
 */
namespace soldaVel.ServerTools.Shared.Data.Models.MailCow
{
    public class MailboxAddRequest
    {
        public string? Local_part { get; set; }
        public string? Domain { get; set; }
        public string? Name { get; set; }
        public string? Quota { get; set; }
        public string? Password { get; set; }
        public string? Password2 { get; set; }
        public string? Active { get; set; }
        public string? Force_pw_update { get; set; }
        public string? Tls_enforce_in { get; set; }
        public string? Tls_enforce_out { get; set; }
    }
}
