/*
 * Plain data holder with a body, a color string and a list of title/description entries.
 */
using System.Collections.Generic;

namespace DorteRia
{
    public class JandiAppEvent
    {
        public string body;

        public string connectColor;

        public List<JandiConnectInfo> connectInfo;

        public JandiAppEvent()
        {

        }
    }
}
