/*
 * The instrument a run was made on, as kept in its history: serial number, model and port.
 */
namespace TalvoTor
{
    public class InstrumentDataInfo
    {
        public string ID = string.Empty;
        public string Type = string.Empty;
        public string CommunicationPort = string.Empty;

        public InstrumentDataInfo()
        {
        }

        public InstrumentDataInfo(InstrumentDataInfo src)
        {
            ID = src.ID;
            Type = src.Type;
            CommunicationPort = src.CommunicationPort;
        }
    }
}
