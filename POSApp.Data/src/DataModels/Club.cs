/*
 * A club with its id, name, time zone id, contact fields, courses, terminal locations and logo,
 * plus a method that formats its address as one line.
 */
using System.Linq;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class Club
    {
        public long ClubId { get; set; }
        public List<Course> Courses { get; set; }
        public string ClubName { get; set; }
        public string TimeZoneId { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }

        /// <summary>
        /// Address, city, state and country joined by commas, leaving out the empty parts.
        /// </summary>
        public string FullAddrress()
        {
            // Null or whitespace-only parts are dropped. For example, Address "1 Main St", City
            // null, State "CA" and Country "US" give "1 Main St, CA, US", and all-empty parts give
            // an empty string.
            return string.Join(", ", new[] { Address, City, State, Country }.Where(part => !string.IsNullOrWhiteSpace(part)));
        }

        public List<Settings.TerminalLocation> TerminalLocations { get; set; }
        public string ClubLogo { get; set; }
    }
}
