using UnityEngine;

namespace DorteRia
{
public class DebugSimpleInfo : SingletonForGameObject<DebugSimpleInfo>
{
    private string _strServer;
    private string _strUID;

    private bool _bShowDebugGUI = true;

    protected override void DorteRiaAwake()
    {}

    public void SetServer(string strServer_)
    {
        _strServer = strServer_;
    }

    public void SetUID(string strUID_)
    {
        _strUID = strUID_;
    }

    public void Reset()
    {
        _strUID = string.Empty;
    }

    public void SetActive(bool bActive_)
    {
        _bShowDebugGUI = bActive_;
    }

    private void OnGUI()
    {
        if(_bShowDebugGUI == false)
        {
            return;
        }

        string strDevUID = string.Empty;
        
        string strOS = string.Empty;
        #if UNITY_EDITOR
        strOS = "cook";
        #elif UNITY_IOS
        strOS = "ios";
        #elif UNITY_ANDROID
        strOS = "aos";
        #else
        strOS = string.Empty;
        #endif

        string strOut = string.Format("{0},{1},{2},{3},uid:{4}",  strDevUID, _strServer, strOS, "1.1.3", _strUID);
        UnityEngine.GUILayout.Label(strOut, GUILayout.Width(Screen.width));
    }
}
}
