namespace Lansavik.Communication 
{ 
    /// <summary>
    /// Command codes shared by all modules. The values are sent on the wire and must not change.
    /// </summary>
    public enum GenericModuleCommand 
    {
        /// <summary>
        /// Obtém a configuração do módulo que está gravada na EEPROM.
        /// </summary>
        ProdConfigSystemGet = 0x03,

        /// <summary>
        /// Obtém a versão do firmware do módulo.
        /// </summary>
        FirmwareInfoGet = 0x27,
    } 
}
