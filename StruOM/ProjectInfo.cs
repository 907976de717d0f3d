/*
 * Carries seven free-text fields describing a project, set together through the constructor or one
 * by one. Nothing is checked, and Project's conversion turns any null among them into an empty
 * string.
 */
namespace StruOM
{
    /// <summary>
    /// Metadata of a project.
    /// </summary>
    public class ProjectInfo
    {
        /// <summary>
        /// Mind the parameter order: name comes first and project third.
        /// </summary>
        public ProjectInfo(string name, string description, string project, string location, string company, string signature, string comments)
        {
            Name = name;
            Description = description;
            Project = project;
            Location = location;
            Company = company;
            Signature = signature;
            Comments = comments;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Project { get; set; }
        public string Location { get; set; }
        public string Company { get; set; }
        public string Signature { get; set; }
        public string Comments { get; set; }
    }
}
