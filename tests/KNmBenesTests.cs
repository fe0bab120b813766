using System.Runtime.InteropServices;
using Xunit;

namespace KNmBenesBD.Tests
{
    public class KNmBenesTests
    {
        [Fact]
        public void CallBeforeSetAppserverIsComError()
        {
            IKNmBenes benes = new KNmBenes();
            var e = Assert.Throws<COMException>(() => benes.BuscarFechaServidor());
            Assert.Contains("NullReferenceException", e.Message);
        }
    }
}
