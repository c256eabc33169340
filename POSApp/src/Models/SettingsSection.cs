/*
 * Defines one settings menu entry: an ID, display name, vector icon geometry, qualified name and
 * an optional group. All of these are set through the constructor.
 */
using System.Windows.Media;

namespace POSApp.Models
{
    public class SettingsSection : ViewModelBase
    {
        /// <summary>
        /// The optional group name defaults to an empty string, so sections without a group get ""
        /// rather than null.
        /// </summary>
        public SettingsSection(int id, string name, Geometry iconPath, string qualifiedName, string groupname="")
        {
            this.Id = id;
            this.Name = name;
            this.IconPath = iconPath;
            this.QualifiedName = qualifiedName;
            this.GroupName = groupname;
        }
        /// <summary>
        /// Plain auto-properties; changing them after construction raises no notification.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public Geometry IconPath { get; set; }
        public string QualifiedName { get; set; }

        public string GroupName { get; set; }
    }
}
