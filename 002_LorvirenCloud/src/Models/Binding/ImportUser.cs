/*
 * Username and display name of a user to import.
 */
namespace Lorviren.Cloud.Models.Binding
{
    public class ImportUser
    {
        public string Username { get; set; }
        public string DisplayName { get; set; }
    }
}
