namespace soldaVel.ServerTools.Client.Models
{
    /// <summary>
    /// A doctor (DocInfo.T2id) at a site in one of the doctor's roles (DocRole.Id).
    /// </summary>
    public class BsDocAssignment
    {
        public string? T2id { get; set; }
        public int DocRoleId { get; set; }
    }
}
