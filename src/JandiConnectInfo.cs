/*
 * One title and description pair; description is typed object, so it can hold a value of any type.
 */
namespace DorteRia
{
    public class JandiConnectInfo
    {
        public object description;

        public string title;

        public JandiConnectInfo(string title_, object description_)
        {
            title = title_;
            description = description_;
        }
    }
}
