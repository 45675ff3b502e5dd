/*
 * Each test gets a fresh server and client on their own loopback port, connected in the
 * constructor and shut down in Dispose. The tests cover authentication and its lockout, replacing
 * the account, disconnecting during a half-received packet, a file going down, being listed and
 * coming back up, and refusal of a name that climbs out of its folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using valvaLia;
using Xunit;

public class ObroLioServerTests : IDisposable
{
    /// <summary>
    /// Interlocked.Increment hands every test instance the next port above 47210, so no two
    /// instances share a port.
    /// </summary>
    static int s_nPort = 47210;
    readonly obroLio m_server = new obroLio(), m_client = new obroLio();

    public ObroLioServerTests()
    {
        int nPort = Interlocked.Increment(ref s_nPort);
        Assert.True(m_server.drsock_server_start("127.0.0.1", nPort));
        Assert.True(m_client.drsock_client_connect("127.0.0.1", nPort));
    }

    public void Dispose()
    {
        m_client.drsock_client_disconnect();
        m_server.drsock_server_stop();
    }

    /// <summary>
    /// Returns true only if the reply arrives within 5 s and the client then reports itself
    /// authenticated.
    /// </summary>
    bool Auth(string strPassWord)
    {
        m_client.drsock_client_request_auth("test", strPassWord);
        return m_client.drsock_client_wait(5000) && m_client.drsock_client_is_auth();
    }

    [Fact]
    public void AuthIsAcceptedAndTheThirdRefusalDropsTheConnection()
    {
        Assert.False(Auth("4321"));
        Assert.True(Auth("1234"));
        // Three refusals after the accepted login drop the connection, so even the correct
        // password gets no reply within 1 s.
        Assert.False(Auth("4321"));
        Assert.False(Auth("4321"));
        Assert.False(Auth("4321"));
        m_client.drsock_client_request_auth("test", "1234");
        Assert.False(m_client.drsock_client_wait(1000));
        Assert.False(m_client.drsock_client_is_auth());
    }

    [Fact]
    public void AuthTakesTheAccountSetOnTheServer()
    {
        // Setting an account replaces the default: test/1234 is refused and operator/5678 is
        // accepted.
        m_server.drsock_server_set_account("operator", "5678");
        Assert.False(Auth("1234"));
        m_client.drsock_client_request_auth("operator", "5678");
        Assert.True(m_client.drsock_client_wait(5000) && m_client.drsock_client_is_auth());
    }

    [Fact]
    public void DisconnectWhileAPacketBodyIsReadEndsTheClientThread()
    {
        Assert.True(Auth("1234"));
        // The header's body never follows, which leaves the client thread waiting mid-read.
        Assert.True(m_server.drsock_server_send(new byte[] { 0xFF, 0xC0, 0xF0, 0, 0, 0, 100 }));   // a header whose body never comes
        // Gives the client time to receive the header before it disconnects.
        Thread.Sleep(200);
        Assert.True(m_client.drsock_client_disconnect());
        // Disconnecting must still end that waiting thread within 5 s.
        Assert.True(SpinWait.SpinUntil(() => !m_client.drsock_client_thread_started(), 5000));
    }

    [Fact]
    public void FileBytesGoThroughDownloadListAndUpload()
    {
        Assert.True(Auth("1234"));
        string strName = "dl_" + Guid.NewGuid().ToString("N") + ".mot", strPc = Path.GetTempFileName();
        // 300 bytes of i × 7 wrap past 255, so the pattern does not repeat at a 256-byte period
        // and a truncated or shifted copy fails the comparison.
        byte[] pbyteData = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(strPc, pbyteData);
        try
        {
            // Folder 1 is the server's user folder, as the cleanup path shows. Upload writes to
            // motion/user relative to the working directory.
            Assert.True(m_client.drsock_client_request_file_download(1, strPc, strName) && m_client.drsock_client_wait(5000));
            Assert.Equal(obroLio._RET_PROCESS_END, m_client.drsock_client_packet_status());

            Assert.True(m_client.drsock_client_request_filelist(1) && m_client.drsock_client_wait(5000));
            Assert.Contains(strName, Enumerable.Range(0, m_client.drsock_client_get_FileList_Count(1))
                .Select(i => m_client.drsock_client_get_FileList(1, i).TrimEnd('\0')));

            Assert.True(m_client.drsock_client_request_file_upload(1, strName) && m_client.drsock_client_wait(5000));
            Assert.Equal(pbyteData, File.ReadAllBytes("motion/user/" + strName));
        }
        finally
        {
            File.Delete(strPc);
            File.Delete(m_server.drsock_client_get_application_path() + "/user/" + strName);
            File.Delete("motion/user/" + strName);
        }
    }

    [Fact]
    public void DownloadNameClimbingOutOfTheFolderIsRefused()
    {
        Assert.True(Auth("1234"));
        string strPc = Path.GetTempFileName();
        try
        {
            // The reply still arrives, but its status is _RET_PROCESS_FAILED instead of
            // _RET_PROCESS_END.
            Assert.True(m_client.drsock_client_request_file_download(1, strPc, "../climb.mot") && m_client.drsock_client_wait(5000));
            Assert.Equal(obroLio._RET_PROCESS_FAILED, m_client.drsock_client_packet_status());
        }
        finally
        {
            File.Delete(strPc);
        }
    }
}
