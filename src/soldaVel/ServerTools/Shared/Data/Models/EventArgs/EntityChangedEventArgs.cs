/*
 * Describes a changed entity by a type string, its Guid key and an optional referring key. The
 * parameterless constructor leaves all three as null.
 */
using System;

namespace soldaVel.ServerTools.Shared.Data.Models.EventArgs
{
    public class EntityChangedEventArgs
    {
        public EntityChangedEventArgs() { }

        public EntityChangedEventArgs(string type, Guid? key, Guid? referringKey)
        {
            Type = type;
            Key = key;
            ReferringKey = referringKey;
        }

        public string? Type { get; set; }
        public Guid? Key { get; set; }
        public Guid? ReferringKey { get; set; }
    }
}
