// Stand-in for the maker's Crystal parameter types (BELMEVELCrystalGuiClient), which can't be had:
// only the members that carry data between ValvaRex and the SRS Server.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BELMEVELCrystalGuiClient.Classes
{
    [DataContract()]
    public class ClientParameterField
    {
        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        public string Value { get; set; }
    }

    [DataContract()]
    public class ClientParameterContainer
    {
        [DataMember()]
        public List<ClientParameterField> Fields { get; set; } = new List<ClientParameterField>();
    }

    [DataContract()]
    public class ClientParameterValueList
    {
        [DataMember()]
        public List<ClientParameterField> Values { get; set; } = new List<ClientParameterField>();
    }

    [DataContract()]
    public class ParameterQueryResultList
    {
        [DataMember()]
        public List<string> Results { get; set; } = new List<string>();
    }
}
