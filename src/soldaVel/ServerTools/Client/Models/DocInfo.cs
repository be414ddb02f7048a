namespace soldaVel.ServerTools.Client.Models
{
    /// <summary>
    /// Doctor with the roles held under the license.
    /// </summary>
    public class DocInfo
    {
        public string? T2id { get; set; }
        public string? Name { get; set; }
        public List<DocRole> Roles { get; set; } = new();
    }
}
