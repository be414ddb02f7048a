/*
 * Operating system choice stored on servers, templates and client configurations.
 */
namespace soldaVel.ServerTools.Shared.Data.Enums
{
    public enum ServerOs
    {
        Windows,
        Linux
    }
}
