namespace SELDAREX_Database
{
    /// <summary>
    /// A directory of contacts: the URL of its contacts, a user name and the encrypted password.
    /// </summary>
    public class CDirectory
    {
        public string Host { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
