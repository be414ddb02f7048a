namespace soldaVel.ServerTools.Client.Models
{
    /// <summary>
    /// Role of a doctor with the LANR it is billed under.
    /// </summary>
    public class DocRole
    {
        public int Id { get; set; }
        public string? ShortName { get; set; }
        public string? Lanr { get; set; }
    }
}
