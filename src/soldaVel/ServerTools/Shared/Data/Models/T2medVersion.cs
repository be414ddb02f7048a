/*
 * Stores one version string along with the Guid key and creation date from BaseGuidModel.
 */
namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class T2medVersion : BaseGuidModel
    {
        public string? Version { get; set; }
    }
}
