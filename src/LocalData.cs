/*
 * Saves serialized objects as files, in one folder per user and per subclass. A subclass of
 * LocalManagerBase names its sub folder in SetFolderPath, and SetUID builds and creates
 * persistentDataPath/localdata/uid_<uid>/<sub>. The typed Write, Open and Delete then use one file
 * per type, named after that type. LocalDataManager uses "data"; LocalPacketManager uses "packet"
 * and can hand every file in it to NetworkManager. Reset forgets the folder, so the typed calls
 * fail until SetUID runs again.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DorteRia
{
    public class LocalDataManager : LocalManagerBase<LocalDataManager>
    {
        protected override void SetFolderPath()
        {
            _strSubFolderPath = "data";
        }
    }

    public class LocalManagerBase <TYPE> : Singleton<TYPE> where TYPE : new()
    {
        protected string _strUID;
        protected BinaryFormatter _binaryFormatter = new BinaryFormatter();
        protected string _strSubFolderPath;
        protected string _strFolderPath;

        protected virtual void SetFolderPath()
        {
            Debug.LogError("자식클래스에서 오버라이드하여 구현하세요.");
        }

        public void SetUID(string strUID_)
        {
            _strUID = strUID_;
            // SetFolderPath must run before the path is built; the base version only logs an error
            // and leaves _strSubFolderPath unset.
            this.SetFolderPath();
            _strFolderPath = Utility.UseStringBuilder("{0}/localdata/uid_{1}/{2}", UnityEngine.Application.persistentDataPath, strUID_, _strSubFolderPath);

            if (!Directory.Exists(_strFolderPath))
            {
                // CreateDirectory also creates missing parent folders, so the first SetUID for a
                // new UID builds the whole chain.
                Directory.CreateDirectory(_strFolderPath);
            }
        }

        public string Write<T>(T t_)
        {
            // 자료형이 구조체T의 타입이름을 따라서 저장.
            string strPath = GetPath(typeof (T).Name);

            this.Write<T>(strPath, t_);

            return strPath;
        }

        public void Write<T>(string strPath_, T t_)
        {
            try
            {
                // Only IOException is caught, so such a failure is silent and Write<T>(T) still
                // returns the path.
                using (FileStream fileStream = File.Open(strPath_, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    _binaryFormatter.Serialize(fileStream, t_);
                    fileStream.Close();
                }
            }
            catch (IOException)
            {
            }
        }

        public bool Open<T>(out T t_)
        {
            // 자료형이 구조체T의 타입이름을 따라서 저장.
            string strPath = GetPath(typeof (T).Name);

            return this.Open<T>(strPath, out t_);
        }

        public bool Open<T>(string strFilePath_, out T t_)
        {
            // A missing file gives default(T) and false. An existing file is deserialized and cast
            // to T, and any exception from that is not caught here.
            if (!File.Exists(strFilePath_))
            {
                t_ = default(T);
                return false;
            }


            using (FileStream fileStream = File.Open(strFilePath_, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                t_ = (T) _binaryFormatter.Deserialize(fileStream);
                fileStream.Close();
            }

            return true;
        }

        public void Delete<T>()
        {
            // 자료형이 구조체T의 타입이름을 따라서 저장.
            string strPath = GetPath(typeof (T).Name);

            this.Delete(strPath);
        }

        public void Delete(string strPath_)
        {
            if (!File.Exists(strPath_))
            {
                return;
            }

            try
            {
                File.Delete(strPath_);
            }
            catch(IOException)
            {
            }
        }

        private string GetPath(string strName_)
        {
            if (!this.IsReady())
            {
                Debug.LogError("uid에 따라 각 데이터를 저장하기 때문에 SetUID()를 먼저 호출하여야 합니다.");
                // Callers receive this empty path when SetUID has not been called.
                return string.Empty;
            }

            // 구조체 T의 타입이름을 file name으로 설정.
            return Utility.UseStringBuilder("{0}/{1}.dat", _strFolderPath, strName_);
        }

        public bool IsReady()
        {
            return !string.IsNullOrEmpty(_strFolderPath);
        }

        public void Reset()
        {
            _strUID = string.Empty;
            // Clears only the in-memory path; files already written stay on disk.
            _strFolderPath = string.Empty;
        }
    }
}

namespace DorteRia
{
    public class LocalPacketManager : LocalManagerBase<LocalPacketManager>
    {
        protected override void SetFolderPath()
        {
            _strSubFolderPath = "packet";
        }

        public void SendAllToServer()
        {
            if (String.IsNullOrEmpty(_strFolderPath))
            {
                return;
            }

            // Every file in the folder is read as a plain object, whatever its name, and passed
            // with its path to NetworkManager.SendLocalPacket.
            string[] arrayFilePath = Directory.GetFiles(_strFolderPath);
            int nCount = arrayFilePath.Length;
            if (nCount < 1)
            {
                return;
            }

            for (int i = 0; i < nCount; ++i)
            {
                string strFilePath = arrayFilePath[i];

                try
                {
                    // not checking exist
                    object packet;
                    using (FileStream fileStream = new FileStream(strFilePath, FileMode.Open))
                    {
                        packet = _binaryFormatter.Deserialize(fileStream);
                        fileStream.Close();
                    }

                    Singleton<NetworkManager>.instance.SendLocalPacket(strFilePath, packet);
                }
                catch(IOException)
                {
                }
                catch(SerializationException)
                {
                }
            }
        }
    }
}
