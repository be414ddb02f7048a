namespace soldaVel.ServerTools.Client.Models
{
    /// <summary>
    /// Site (Betriebsstätte) with its BSNR and the doctors assigned to it.
    /// </summary>
    public class BsInfo
    {
        public int Id { get; set; }
        public string? ShortName { get; set; }
        public string? Name { get; set; }
        public string? Bsnr { get; set; }
        public List<BsDocAssignment> AssignedDocs { get; set; } = new();
    }
}
