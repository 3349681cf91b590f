using System;
using System.IO;
using System.Threading;
using Xunit;
namespace Backend.Tests
{
    public class ZzHold : IClassFixture<WebConsole>
    {
        readonly WebConsole console;
        public ZzHold(WebConsole c) { console = c; }
        [Fact]
        public void Hold()
        {
            File.WriteAllText("/tmp/w5hold.txt", console.BaseUrl + "\n" + Database.Shared.ConnString + "\n");
            while (!File.Exists("/tmp/w5hold.stop")) Thread.Sleep(1000);
        }
    }
}
