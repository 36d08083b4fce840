using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DorteRia
{
    public class AssetBundleLoaderBase
    {
        public enum E_AssetBundleType
        {
            JSON_DATA = 0,
            RESOURCE,
        }

        private const string JSON_DATA_ASSETBUNDLE_NAME = "jsondata";                  // the bundle holding every table


        private E_AssetBundleType                       _eAssetBundleType;              // how this loader's bundles are read
        private string                                  _strLocalPath;                  // folder of the bundle files
        private Dictionary<string, AssetBundleData>     _dicAssetBundleData;            // bundle data by bundle name


        #region Init
        public AssetBundleLoaderBase( E_AssetBundleType eAssetBundleType_, string strLocalPath_ )
        {
            _eAssetBundleType   = eAssetBundleType_;
            _strLocalPath       = strLocalPath_;
            _dicAssetBundleData = new Dictionary<string, AssetBundleData>();
        }
        #endregion Init


        /// <summary>
        /// Our bundles ship unencrypted, so the file is read as it is. A missing file gives null.
        /// </summary>
        public static byte[] DecryptFile( string strPath_ )
        {
            if( !File.Exists( strPath_ ) )
            {
                Debug.LogError( "AssetBundle file not found [path = " + strPath_ );
                return null;
            }

            return File.ReadAllBytes( strPath_ );
        }

        public string GetLocalPath()
        {
            return _strLocalPath;
        }

        /// <summary>
        /// The data of a bundle is made on first request and kept. No manifest is read, so a bundle
        /// has no dependencies.
        /// </summary>
        public AssetBundleData GetAssetBundleData( string strAssetBundleName_ )
        {
            AssetBundleData assetBundleData = null;
            if( !_dicAssetBundleData.TryGetValue( strAssetBundleName_, out assetBundleData ) )
            {
                assetBundleData                 = new AssetBundleData( _eAssetBundleType, strAssetBundleName_, this );
                assetBundleData.dependencyNames = new string[ 0 ];
                _dicAssetBundleData.Add( strAssetBundleName_, assetBundleData );
            }
            return assetBundleData;
        }

        public T GetAssetFromAssetBundle<T>( string strAssetName_, bool bAutoLoad_ = false, bool bLoadWithDependencies_ = false ) where T : UnityEngine.Object
        {
            return GetAssetBundleData( GetAssetBundleName( strAssetName_ ) ).GetAsset<T>( strAssetName_, bAutoLoad_, bLoadWithDependencies_ );
        }

        /// <summary>
        /// Every table is in the JSON-data bundle; a resource is in the bundle of its own name.
        /// </summary>
        private string GetAssetBundleName( string strAssetName_ )
        {
            switch( _eAssetBundleType )
            {
                case E_AssetBundleType.JSON_DATA:
                    return JSON_DATA_ASSETBUNDLE_NAME;
            }
            return strAssetName_.ToLower();
        }

        public void UnloadAll()
        {
            foreach( AssetBundleData assetBundleData in _dicAssetBundleData.Values )
            {
                assetBundleData.Unload();
            }
        }
    }
}
