/*
 * Response to a mailbox request, holding a type string, untyped log entries and message strings.
 */
namespace soldaVel.ServerTools.Shared.Data.Models.MailCow
{
    public class MailboxAddResponse
    {
        public string? Type { get; set; }
        public object[]? Log { get; set; }
        public string[]? Msg { get; set; }
    }
}
