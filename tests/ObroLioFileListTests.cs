/*
 * Starts an obroLio server and client on loopback and writes a small .mot file into the server's
 * master folder. It then authenticates and checks that file list 0 names that file.
 */
using System;
using System.IO;
using System.Linq;
using valvaLia;
using Xunit;

public class ObroLioFileListTests
{
    [Fact]
    public void ClientListsTheServersMasterFolder()
    {
        var server = new obroLio();
        var client = new obroLio();
        // A random name keeps this file distinct from any other file in the master folder.
        string strName = "list_" + Guid.NewGuid().ToString("N") + ".mot";
        string strFile = server.drsock_client_get_application_path() + "/master/" + strName;
        Directory.CreateDirectory(Path.GetDirectoryName(strFile));
        File.WriteAllBytes(strFile, new byte[] { 1, 2, 3 });
        try
        {
            Assert.True(server.drsock_server_start("127.0.0.1", 47201));
            Assert.True(client.drsock_client_connect("127.0.0.1", 47201));
            client.drsock_client_request_auth("test", "1234");
            Assert.True(client.drsock_client_wait(5000) && client.drsock_client_is_auth());
            client.drsock_client_request_filelist(0);
            Assert.True(client.drsock_client_wait(5000));

            // Entries are compared after trimming trailing NUL characters.
            var names = Enumerable.Range(0, client.drsock_client_get_FileList_Count(0))
                .Select(i => client.drsock_client_get_FileList(0, i).TrimEnd('\0'));
            Assert.Contains(strName, names);
        }
        finally
        {
            // Runs whether or not the asserts pass: the client disconnects, the server stops, and
            // the test file is removed.
            client.drsock_client_disconnect();
            server.drsock_server_stop();
            File.Delete(strFile);
        }
    }
}
