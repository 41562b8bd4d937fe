using SELDAREX_Database;

namespace SELDAREX_Interfaces
{
    /// <summary>
    /// Reads the contacts of a directory as JSON text.
    /// </summary>
    public interface IContactsReaderGeneric
    {
        string ConnectPrivate(string userGuid, string username, string email);

        string ConnectPublic();

        void SetDirectory(CDirectory directory);
    }
}
