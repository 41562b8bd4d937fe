/*
 * Prints the contacts text read from the host in the first argument: public access with only a
 * host, otherwise credentials are stored on the directory before connecting privately.
 */
using System;
using CalleTo;
using SELDAREX_Database;
using SELDAREX_Interfaces;

// Usage: dotnet run --project example -- HOST [USERNAME ENCRYPTED_PASSWORD USER_GUID EMAIL]
IContactsReaderGeneric reader = new CContactsReaderJson();
CDirectory directory = new CDirectory();

directory.Host = args[0];
reader.SetDirectory(directory);

if (args.Length == 1)
{
    Console.WriteLine(reader.ConnectPublic());
}
else
{
    directory.Username = args[1];
    directory.Password = args[2];

    // Arguments are reordered here: GUID, user name, then email.
    Console.WriteLine(reader.ConnectPrivate(args[3], args[1], args[4]));
}
