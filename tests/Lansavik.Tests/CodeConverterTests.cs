using Lansavik.Hardware;
using Lansavik.Hardware.CodeConverter;
using Xunit;

namespace Lansavik.Tests
{
    public class CodeConverterTests
    {
        [Fact]
        public void ConnectorModelRoundTrip()
        {
            Connector connector = new Connector("d", ConnectorMaterial.Metal, "m", Polishing.Apc, ConnectorType.StandardConnector);
            Connector back = (Connector)new ConnectorModelId(connector);
            Assert.Equal(ConnectorType.Jumper, back.Type);
        }
    }
}
