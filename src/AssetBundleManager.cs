using System;
using System.IO;

namespace DorteRia
{
    /// <summary>
    /// Sets up the bundle loaders on the local bundle folder. No CDN is reached.
    /// </summary>
    public class AssetBundleManager : SingletonForGameObject<AssetBundleManager>
    {
        /// <summary>
        /// Folder that holds the bundle files, e.g. the JSON-data bundle "jsondata".
        /// </summary>
        private static readonly string LOCAL_ASSETBUNDLE_PATH = Path.Combine( AppContext.BaseDirectory, "AssetBundles" );

        public AssetBundleLoaderBase assetBundleLoaderJsonData;

        public void Initialize( Action onComplete_ )
        {
            assetBundleLoaderJsonData = new AssetBundleLoaderBase( AssetBundleLoaderBase.E_AssetBundleType.JSON_DATA, LOCAL_ASSETBUNDLE_PATH );

            if( onComplete_ != null )
                onComplete_();
        }

        public void UnloadAll()
        {
            if( assetBundleLoaderJsonData != null )
                assetBundleLoaderJsonData.UnloadAll();
        }
    }
}
