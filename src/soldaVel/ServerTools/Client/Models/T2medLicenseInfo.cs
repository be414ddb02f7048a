namespace soldaVel.ServerTools.Client.Models
{
    /// <summary>
    /// T2med license: billing groups, sites and doctors as flat lists that refer to each other by id.
    /// </summary>
    public class T2medLicenseInfo
    {
        public bool TemporaryLicense { get; set; }
        public DateTime? ValidUntil { get; set; }
        public List<KvAbrechungsgruppe> KvAbrechnungsgruppen { get; set; } = new();
        public List<BsInfo> Bsnrs { get; set; } = new();
        public List<DocInfo> DocInfos { get; set; } = new();
    }
}
