/*
 * Static helpers used across the game. They cover formatting through one shared StringBuilder,
 * list and array edits that resize or skip duplicates, shuffles, and layer and sort order changes
 * on object trees. They also handle enum conversion by name, JSON wrapping for top-level arrays,
 * prefab instantiation, string truncation, device quality detection and directory copying. The
 * shared state is the StringBuilder and the quality tier, which SetDeviceQuality writes and
 * GetDeviceQuality reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace DorteRia
{
    public static class Utility
    {
        /// <summary>
        /// Reused by every UseStringBuilder call, which empties it first, so no text carries over
        /// between calls.
        /// </summary>
        private static StringBuilder stringBuilder = new StringBuilder();

        /// <summary>
        /// Names that CheckIgnoreList matches exactly; "value__" is the name of an enum's backing
        /// field.
        /// </summary>
        private static readonly string[] IGNORE_LIST = new string[] { "seqKey", "value__" };

        /// <summary>
        /// Stays Low until SetDeviceQuality runs.
        /// </summary>
        private static E_DeviceQuality _eDeviceQuality = E_DeviceQuality.Low;

        /// <summary>
        /// JsonUtility cannot read or write a bare top-level array, so arrays pass through this
        /// object with its single Items field.
        /// </summary>
        [Serializable]
        private class Wrapper<T>
        {
            public T[] Items;
        }

        public enum E_DeviceQuality
        {
            Low = 0,
            Medium = 1,
            High = 2,
        }

        public static float AutoGUIResize()
        {
            float ratio = 2f;
            // Scales GUI drawing to a 1280 by 360 reference (720 divided by ratio 2); on a
            // 1920x1080 screen the matrix scale is 1.5 by 3.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 1280f, Screen.height / (720f / ratio), 1f));
            return ratio;
        }

        public static string UseStringBuilder(string strFormat_, params object[] args_)
        {
            ClearStringBuilder();
            // AppendFormat throws on a null format string or on a placeholder index past the end
            // of args_.
            stringBuilder.AppendFormat(strFormat_, args_);
            return stringBuilder.ToString();
        }

        private static void ClearStringBuilder()
        {
            stringBuilder.Remove(0, stringBuilder.Length);
        }

        /// <summary>
        /// Returns false without adding when the item is already present; Contains uses the type's
        /// default equality.
        /// </summary>
        public static bool AddListNotContains<T>(List<T> list_, T item_)
        {
            if (list_.Contains(item_))
                return false;

            list_.Add(item_);
            return true;
        }

        /// <summary>
        /// Appends, in order, the items of list1_ that are missing from list0_; a value repeated in
        /// list1_ is added once, since each check sees the earlier additions.
        /// </summary>
        public static void AddRangeListNotContains<T>(List<T> list0_, List<T> list1_)
        {
            int count = list1_.Count;
            for (int i = 0; i < count; i++)
            {
                if (!list0_.Contains(list1_[i]))
                    list0_.Add(list1_[i]);
            }
        }

        /// <summary>
        /// Removes every occurrence in list0_ of each item in list1_; on each removal both i and
        /// count0 step back, so count0 keeps matching list0_.Count. [1,2,1,3] minus [1] gives
        /// [2,3].
        /// </summary>
        public static void ExceptList<T>(List<T> list0_, List<T> list1_)
        {
            int count0 = list0_.Count;
            int count1 = list1_.Count;

            for (int j = 0; j < count1; j++)
            {
                for (int i = 0; i < count0; i++)
                {
                    if (list0_.Contains(list1_[j]))
                    {
                        list0_.Remove(list1_[j]);
                        i--;
                        count0--;
                    }
                }
            }
        }

        public static void ShuffleList<T>(List<T> list_)
        {
            ShuffleList(list_, list_.Count);
        }

        /// <summary>
        /// Swaps each position i with a random index from i to nLength_ - 1 (integer Random.Range
        /// excludes its max), so only the first nLength_ items are shuffled.
        /// </summary>
        public static void ShuffleList<T>(List<T> list_, int nLength_)
        {
            for (int i = 0; i < nLength_; i++)
            {
                T temp = list_[i];
                int swapIndex = UnityEngine.Random.Range(i, nLength_);
                list_[i] = list_[swapIndex];
                list_[swapIndex] = temp;
            }
        }

        /// <summary>
        /// Same shuffle as ShuffleList, applied to an array over its full length.
        /// </summary>
        public static void ShuffleArray<T>(T[] arr_)
        {
            ShuffleArray(arr_, arr_.Length);
        }

        public static void ShuffleArray<T>(T[] arr_, int nLength_)
        {
            for (int i = 0; i < nLength_; i++)
            {
                T temp = arr_[i];
                int swapIndex = UnityEngine.Random.Range(i, nLength_);
                arr_[i] = arr_[swapIndex];
                arr_[swapIndex] = temp;
            }
        }

        public static void SetLayerObjAndChild(GameObject go_, string strLayer_)
        {
            int layer = LayerMask.NameToLayer(strLayer_);

            if (go_ == null)
                return;

            go_.layer = layer;

            int childCount = go_.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = go_.transform.GetChild(i);
                if (child == null)
                    continue;

                // Recurses through every descendant, giving each the same layer.
                SetLayerObjAndChild(child.gameObject, strLayer_);
            }
        }

        public static void SetOrderInLayerObjAndChild(GameObject go_, int orderInLayer_)
        {
            if (go_ == null)
                return;

            // The true argument includes renderers on inactive children, so hidden parts get the
            // new sorting order too.
            Renderer[] renderers = go_.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingOrder = orderInLayer_;
            }
        }

        public static void PrintFieldInfos(object obj_)
        {
        }

        /// <summary>
        /// Returns true only for an exact, case-sensitive match with an IGNORE_LIST name.
        /// </summary>
        private static bool CheckIgnoreList(string strCheck_)
        {
            int count = IGNORE_LIST.Length;
            for (int i = 0; i < count; i++)
            {
                if (strCheck_.Equals(IGNORE_LIST[i]))
                    return true;
            }

            return false;
        }

        public static bool TryConvertEnumToEnum<T>(Enum fromEnum_, out T toEnum_) where T : struct, IConvertible
        {
            // Converts by name, not by number: the value maps to the member of T that has the same
            // name.
            return TryConvertEnumToEnum(fromEnum_.ToString(), out toEnum_);
        }

        public static bool TryConvertEnumToEnum<T>(string strFromEnum_, out T toEnum_) where T : struct, IConvertible
        {
            Type enumType = typeof(T);
            // For a string, Enum.IsDefined matches member names case-sensitively; with no match,
            // toEnum_ gets default(T) and the method returns false.
            if (Enum.IsDefined(enumType, strFromEnum_))
            {
                toEnum_ = (T)Enum.Parse(enumType, strFromEnum_);
                return true;
            }

            toEnum_ = default(T);
            return false;
        }

        /// <summary>
        /// Expects JSON shaped like {"Items":[...]}, the form ToJson writes.
        /// </summary>
        public static T[] FromJson<T>(string json)
        {
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
            return wrapper.Items;
        }

        public static string ToJson<T>(T[] array)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper);
        }

        public static void ToJsonFromResources<T>(T t_, string resourcesPath_)
        {
            // The resource must exist and be a TextAsset; its JSON overwrites fields of the
            // existing t_ object instead of creating a new one, and the asset is unloaded
            // afterwards.
            TextAsset textAsset = Resources.Load(resourcesPath_) as TextAsset;
            JsonUtility.FromJsonOverwrite(textAsset.text, t_);
            Resources.UnloadAsset(textAsset);
        }

        /// <summary>
        /// A null array is left null rather than created.
        /// </summary>
        public static void ArrayResize<T>(ref T[] array_, int resizeLength_)
        {
            if (array_ == null)
                return;

            Array.Resize(ref array_, resizeLength_);
        }

        /// <summary>
        /// Appends obj_ after the old items, so [1,2] plus [3,4] gives [1,2,3,4]; a null target is
        /// left unchanged.
        /// </summary>
        public static void ArrayAdd<T>(ref T[] array_, T[] obj_)
        {
            if (array_ == null)
                return;

            int oldLength = array_.Length;
            Array.Resize(ref array_, oldLength + obj_.Length);
            for (int i = 0; i < obj_.Length; i++)
            {
                array_[oldLength + i] = obj_[i];
            }
        }

        public static void ArrayAdd<T>(ref T[] array_, T obj_)
        {
            // A null array becomes a one-item array holding obj_.
            if (array_ == null)
            {
                array_ = new T[1];
                array_[0] = obj_;
                return;
            }

            Array.Resize(ref array_, array_.Length + 1);
            array_[array_.Length - 1] = obj_;
        }

        /// <summary>
        /// Removes only the first match: from the match onward each slot takes its right neighbour,
        /// then the last slot is cut, so [1,2,3,2] without 2 becomes [1,3,2]. With no match, the
        /// array is unchanged.
        /// </summary>
        public static void ArrayRemove<T>(ref T[] array_, T obj_)
        {
            if (array_ == null)
                return;

            bool isFound = false;
            int length = array_.Length;
            for (int i = 0; i < length; i++)
            {
                if (object.Equals(array_[i], obj_))
                    isFound = true;

                if (i + 1 < array_.Length && isFound)
                    array_[i] = array_[i + 1];
            }

            if (isFound)
                Array.Resize(ref array_, array_.Length - 1);
        }

        /// <summary>
        /// Always allocates a new destination array of length_ items, defaulting to the full source
        /// length; Array.Copy throws if length_ is longer than the source.
        /// </summary>
        public static void ArrayCopy<T>(T[] sourceArray_, ref T[] destinationArray_, int length_ = -1)
        {
            if (sourceArray_ == null)
                return;

            if (length_ < 0)
                length_ = sourceArray_.Length;

            destinationArray_ = new T[length_];
            Array.Copy(sourceArray_, destinationArray_, length_);
        }

        /// <summary>
        /// True only for a non-null array and an index from 0 to Length - 1.
        /// </summary>
        public static bool VerifyIsRange<T>(T[] arr_, int node_)
        {
            if (arr_ == null || node_ < 0 || node_ >= arr_.Length)
                return false;

            return true;
        }

        public static bool VerifyIsRange<T>(List<T> list_, int node_)
        {
            if (list_ == null || node_ < 0 || node_ >= list_.Count)
                return false;

            return true;
        }

        /// <summary>
        /// Both bounds are exclusive: with min 0 and max 3, only the values 1 and 2 pass.
        /// </summary>
        public static bool IsRangeEnum<T>(T min_, T max_, T value_) where T : struct
        {
            int min = Convert.ToInt32(min_);
            int value = Convert.ToInt32(value_);
            int max = Convert.ToInt32(max_);

            return min < value && value < max;
        }

        public static T InstantiateGameObject<T>(T prefab_, Transform parent_) where T : MonoBehaviour
        {
            T instance = UnityEngine.Object.Instantiate(prefab_);
            SetTransformState(instance.transform, parent_);
            return instance;
        }

        public static GameObject InstantiateGameObject(GameObject prefab_, Transform parent_)
        {
            GameObject instance = UnityEngine.Object.Instantiate(prefab_);
            SetTransformState(instance.transform, parent_);
            return instance;
        }

        /// <summary>
        /// After parenting, local scale is reset to one and local position to zero, so the instance
        /// sits at the parent's origin; rotation is not changed.
        /// </summary>
        private static void SetTransformState(Transform transform_, Transform parent_)
        {
            transform_.SetParent(parent_);
            transform_.localScale = Vector3.one;
            transform_.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Counts each character as 1 byte, or as 2 if Encoding.Default needs more than one. Once
        /// the running total passes nLimitByte_, it keeps the characters before index i - 1 and
        /// adds "..". With "abcde" and a limit of 3, the total passes at i = 3, giving "ab..".
        /// </summary>
        public static string LimitByteString(string str_, int nLimitByte_)
        {
            string result = str_;
            int length = str_.Length;
            int totalByte = 0;

            for (int i = 0; i < length; i++)
            {
                int charByte = Encoding.Default.GetByteCount(str_.Substring(i, 1));
                if (charByte > 1)
                    charByte = 2;

                totalByte += charByte;
                if (totalByte > nLimitByte_)
                {
                    result = result.Substring(0, Math.Max(0, i - 1)) + "..";
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// A longer string keeps nLimitLength_ - 1 characters plus "...", so "abcdef" with a limit
        /// of 4 gives "abc...".
        /// </summary>
        public static string LimitLengthString(string str_, int nLimitLength_)
        {
            if (str_.Length > nLimitLength_)
                return str_.Substring(0, nLimitLength_ - 1) + "...";

            return str_;
        }

        /// <summary>
        /// Picks a quality tier from the platform and OS version; the Windows editor and every
        /// platform not listed get High.
        /// </summary>
        public static void SetDeviceQuality()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                    _eDeviceQuality = E_DeviceQuality.High;
                    break;

                case RuntimePlatform.IPhonePlayer:
                    {
                        float iosVersion = -1f;
                        // Only the major version before the first dot is parsed; if parsing fails,
                        // TryParse sets iosVersion to 0, which maps to Low. Version 6 or lower is
                        // Low, 7 is Medium, and anything above is High.
                        string osVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
                        int dotIndex = osVersion.IndexOf('.');
                        string majorVersion = dotIndex > 0 ? osVersion.Substring(0, dotIndex) : osVersion;
                        float.TryParse(majorVersion, out iosVersion);

                        if (iosVersion <= 6f)
                            _eDeviceQuality = E_DeviceQuality.Low;
                        else if (iosVersion <= 7f)
                            _eDeviceQuality = E_DeviceQuality.Medium;
                        else
                            _eDeviceQuality = E_DeviceQuality.High;
                    }
                    break;

                case RuntimePlatform.Android:
                    {
                        string operatingSystem = SystemInfo.operatingSystem;
                        // Reads the three characters after the first '-' as the API level, and
                        // int.Parse throws if they are not a number. API 18 or lower is Low, up to
                        // 22 is Medium, and above that is High.
                        int apiLevel = int.Parse(operatingSystem.Substring(operatingSystem.IndexOf("-") + 1, 3));

                        if (apiLevel <= 18)
                            _eDeviceQuality = E_DeviceQuality.Low;
                        else if (apiLevel <= 22)
                            _eDeviceQuality = E_DeviceQuality.Medium;
                        else
                            _eDeviceQuality = E_DeviceQuality.High;
                    }
                    break;

                default:
                    _eDeviceQuality = E_DeviceQuality.High;
                    break;
            }
        }

        public static E_DeviceQuality GetDeviceQuality()
        {
            return _eDeviceQuality;
        }

        /// <summary>
        /// Returns Unity's SystemInfo.deviceUniqueIdentifier on each call; AppEventUtil keeps one
        /// copy in deviceID.
        /// </summary>
        public static string GetDeviceID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static int GetProbability100()
        {
            // Integer Random.Range excludes its upper bound, so results run from 0 to 100
            // inclusive.
            return UnityEngine.Random.Range(0, 101);
        }

        /// <summary>
        /// With bDelete_ true, the whole destination tree is deleted first; otherwise existing
        /// files are overwritten and extra ones are kept. Folders are created before files, so each
        /// copy target's folder exists. Paths are mapped with string Replace, which swaps every
        /// occurrence of the source path text.
        /// </summary>
        public static void CopyAllFiles(string strFromPath_, string strDestinationPath_, bool bDelete_ = true)
        {
            if (bDelete_ && Directory.Exists(strDestinationPath_))
                Directory.Delete(strDestinationPath_, true);

            Directory.CreateDirectory(strDestinationPath_);

            foreach (string dirPath in Directory.GetDirectories(strFromPath_, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dirPath.Replace(strFromPath_, strDestinationPath_));
            }

            foreach (string filePath in Directory.GetFiles(strFromPath_, "*.*", SearchOption.AllDirectories))
            {
                File.Copy(filePath, filePath.Replace(strFromPath_, strDestinationPath_), true);
            }
        }
    }
}
