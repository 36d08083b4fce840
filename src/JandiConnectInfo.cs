namespace DorteRia
{
    /// <summary>
    /// description is an object, so numbers keep their type until serialized.
    /// </summary>
    public class JandiConnectInfo
    {
        public object description;

        public string title;

        public JandiConnectInfo(string _t, object _d)
        {
            title = _t;
            description = _d;
        }
    }
}
