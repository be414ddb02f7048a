namespace soldaVel.ServerTools.Client.Models
{
    /// <summary>
    /// KV billing group with the ids of the sites (BsInfo.Id) assigned to it.
    /// </summary>
    public class KvAbrechungsgruppe
    {
        public string? Name { get; set; }
        public List<int> AssignedBsIds { get; set; } = new();
    }
}
