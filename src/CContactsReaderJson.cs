/*
 * Downloads the whole response body from the host held in a CDirectory, sending a username and
 * password only when one is configured. SetDirectory must be called before either Connect method,
 * because connection() and getCredential() both read _directory. Both Connect methods share
 * connection(), which retries failed requests before giving up, and return the body as one string.
 */
using System;
using SELDAREX_Interfaces;
using System.Net;
using SELDAREX_Database;
using System.IO;
using SELDAREX_Context;

namespace CalleTo
{
    public class CContactsReaderJson : IContactsReaderGeneric
    {
        CDirectory _directory;

        public string ConnectPrivate(string userGuid, string username, string email)
        {
            HttpWebResponse response = connection();

            string ret = null;
            // Reads the entire body into a string; disposing the reader also closes the response
            // stream.
            using (var streamReader = new StreamReader(response.GetResponseStream()))
            {
                ret = streamReader.ReadToEnd();
            }

            return ret;
        }

        public string ConnectPublic()
        {
            HttpWebResponse response = connection();

            string ret = null;
            using (var streamReader = new StreamReader(response.GetResponseStream()))
            {
                ret = streamReader.ReadToEnd();
            }

            return ret;
        }

        public void SetDirectory(CDirectory directory)
        {
            _directory = directory;
        }

        #region Private area ---------------------------------------------------------------------------------------

        private HttpWebResponse connection()
        {
            // Counts total attempts, not retries, so at most five requests are made.
            int tries = 5;

            do
            {
                try
                {
                    WebRequest request = WebRequest.Create(_directory.Host);

                    request.PreAuthenticate = true;

                    request.Credentials = getCredential();

                    return (HttpWebResponse)request.GetResponse();
                }
                catch (Exception ex)
                {
                    // Decrementing before the test means failures one to four loop again and the
                    // fifth rethrows.
                    if ((--tries) == 0)
                    {
                        throw ex;
                    }
                    (ex as WebException)?.Response?.Dispose();
                }
            } while (tries > 0);

            return null;
        }

        private NetworkCredential getCredential()
        {
            // An empty or whitespace username yields null credentials, so the request is sent
            // without authentication.
            if (!String.IsNullOrWhiteSpace(_directory.Username))
            {
                NetworkCredential networkCredential = new NetworkCredential();

                networkCredential.UserName = _directory.Username;
                // The stored password goes through Uncrypt before it is placed in the credential.
                networkCredential.Password = _directory.Password.Uncrypt();

                return networkCredential;
            }

            return null;
        }

        #endregion
    }
}
