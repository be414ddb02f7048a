/*
 * Wraps a single string in an object. The null! initializer only silences the nullable warning, so
 * Value is null until it is assigned.
 */
namespace soldaVel.ServerTools.Shared.Data.HelperModels
{
    public class SingleString
    {
        public string Value { get; set; } = null!;
    }
}
