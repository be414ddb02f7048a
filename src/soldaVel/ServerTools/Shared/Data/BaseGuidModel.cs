/*
 * Base for models keyed by a Guid with a creation timestamp; nothing here sets either value.
 */
using System;

namespace soldaVel.ServerTools.Shared.Data
{
    public class BaseGuidModel
    {
        public Guid Id { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
