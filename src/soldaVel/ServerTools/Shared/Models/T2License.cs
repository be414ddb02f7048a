/*
 * Carries a license file's name, its creation time and its text content; both strings start as
 * null until they are set.
 */
using System;

namespace soldaVel.ServerTools.Shared.Models
{
    public class T2License
    {
        public string FileName { get; set; } = null!;
        public DateTime FileCreationDate { get; set; }
        public string LicenseContent { get; set; } = null!;
    }
}
