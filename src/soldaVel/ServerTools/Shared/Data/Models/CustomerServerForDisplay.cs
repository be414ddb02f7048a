/*
 * Light view of a server for display. It adds LastSeen and Online, which CustomerServer does not
 * have.
 */
using System;

namespace soldaVel.ServerTools.Shared.Data.Models
{
    public class CustomerServerForDisplay
    {
        public CustomerServerForDisplay() { }

        /// <summary>
        /// Copies only Id, Name, CustomerId and Os. LastSeen stays null and Online stays false
        /// until they are set separately.
        /// </summary>
        public CustomerServerForDisplay(CustomerServer server)
        {
            Id = server.Id;
            Name = server.Name;
            CustomerId = server.CustomerId;
            Os = server.Os;
        }

        public Guid Id { get; set; }
        public string Name { get; set; } = null!;
        public int CustomerId { get; set; }
        public Enums.ServerOs Os { get; set; }
        public DateTime? LastSeen { get; set; }
        public bool Online { get; set; }
    }
}
