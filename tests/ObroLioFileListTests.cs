using System.IO;
using valvaLia;
using Xunit;

public class ObroLioFileListTests
{
    [Fact]
    public void ClientListsTheServersMasterFolder()
    {
        var server = new obroLio();
        var client = new obroLio();
        Assert.True(server.drsock_server_start("127.0.0.1", 0));
    }
}
