/*
 * Tracks one Unity AssetBundle: its load state, which other bundles hold it as a dependency, and
 * which of its asset names callers are using. A load can run at once through GetAsset with
 * auto-load, or over frames as a coroutine, and it can recurse into the listed dependency bundles
 * so that each one records this bundle as its referrer. UnloadAsset and
 * UnloadDependencyAssetBundle release those holds. A bundle is unloaded only when it is no longer
 * directly held, has no referrers and has no assets in use. Unloading then cascades down to its
 * dependencies.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace DorteRia
{
    public class AssetBundleData
    {
        /// <summary>
        /// The state field starts at 0, so a new instance is UNLOAD. Only the coroutine path ever
        /// sets LOADING.
        /// </summary>
        public enum E_AssetBundleDataState
        {
            UNLOAD = 0,
            LOADING,
            LOADED,
        }
        
        public delegate void DelegateAssetBundleLoadComplete();
        public delegate void DelegateAssetBundleLoadFail();
        public delegate void DelegateAssetLoadComplete<T>( T asset_ );


        public string                               assetBundleName;                    // AssetBundle의 이름
        public AssetBundle                          assetbundle;                        // AssetBundle
        /// <summary>
        /// Not assigned in this class. Loads skip dependencies when it is null.
        /// </summary>
        public string[]                             dependencyNames;                    // 종속성 AssetBundle 이름
        public E_AssetBundleDataState               assetBundleDataState;               // AssetBundle의 현재 상태
        /// <summary>
        /// False means a caller loaded the bundle directly with no referrer name, which blocks
        /// unloading until DecreaseReferenceSelf sets it back to true.
        /// </summary>
        public bool                                 isLoadedByDependencies;             // 의존성 AssetBundle에 의해 로드된 AssetBundle 인지 체크


        private AssetBundleLoaderBase.E_AssetBundleType _eAssetBundleType;              // AssetBundle의 읽기 타입
        private AssetBundleLoaderBase               _assetBundleLoaderBase;             // AssetBundle 로더
        /// <summary>
        /// Names of bundles that loaded this one as a dependency, each stored once. Created lazily,
        /// so it can be null until the first reference call.
        /// </summary>
        private List<string>                        _listLoadedReference;               // 레퍼런스 리스트
        /// <summary>
        /// Asset names handed out by GetAsset or LoadAssetAsync. The list is cleared each time a
        /// load completes, so only names recorded after loading count.
        /// </summary>
        private List<string>                        _listUsingAsset;                    // 사용중인 에셋들
        /// <summary>
        /// One flag object per bundle, passed in turn to each dependency's coroutine so that the
        /// dependency can report whether it was already mid-load.
        /// </summary>
        private DependencyAssetBundleLoadState      _dependencyAssetBundleLoadState;    // 의존성 AssetBundle 로딩 상태


        #region Init
        /* --------------------------------------------------------------------------- */
        // 초기화
        /* --------------------------------------------------------------------------- */
        public AssetBundleData( AssetBundleLoaderBase.E_AssetBundleType eAssetBundleType_, string strAssetBundleName_, AssetBundleLoaderBase assetBundleLoaderBase_ )
        {
            assetBundleName       = strAssetBundleName_;
            _eAssetBundleType     = eAssetBundleType_;
            _assetBundleLoaderBase= assetBundleLoaderBase_;
            _listUsingAsset       = new List<string>();
            
            _dependencyAssetBundleLoadState = new DependencyAssetBundleLoadState();
        }
        #endregion Init
        
        
        #region Load
        /* --------------------------------------------------------------------------- */
        // 에셋 번들 로드
        // bLoadWithDependencies_ : 종속성을 가지고 있는 AssetBundle이 있다면 같이 로드할 건지, ex) UI 같이
        // 의존성의 경우, 공유하는 에셋 때문에 생성된 AssetBundle일 가능성이 높아 다른 에셋 번들이 참조하는 경우가 to (other to me)
        /* --------------------------------------------------------------------------- */
        private void LoadAssetBundle( bool bLoadWithDependencies_ = false, string strDependenciesAssetBundleName_ = "")
        {
            // An already loaded bundle only gains the new holder. Its dependencies are not
            // revisited.
            if( assetBundleDataState == E_AssetBundleDataState.LOADED )
            {
                IncreaseReference(strDependenciesAssetBundleName_);
                return;
            }

            // A fresh load starts from an empty referrer list and a flag of true.
            // IncreaseReference then sets the flag to false when no referrer name was given, so
            // the load counts as a direct hold.
            ReadyReferenceList();
            IncreaseReference(strDependenciesAssetBundleName_);

            switch( _eAssetBundleType )
            {
                case AssetBundleLoaderBase.E_AssetBundleType.JSON_DATA:
                    // JSON_DATA bundles are read from decrypted bytes in memory, while RESOURCE
                    // bundles are opened straight from the file under the loader's local path.
                    assetbundle = AssetBundle.LoadFromMemory(GetAssetBundleByte());
                    break;
                case AssetBundleLoaderBase.E_AssetBundleType.RESOURCE:
                    assetbundle = AssetBundle.LoadFromFile(Utility.UseStringBuilder("{0}/{1}", _assetBundleLoaderBase.GetLocalPath(), assetBundleName));
                    break;
            }


            // Marked LOADED before the dependencies load, so a dependency chain that leads back to
            // this bundle only adds a reference and does not recurse forever.
            assetBundleDataState = E_AssetBundleDataState.LOADED;
            _listUsingAsset.Clear();

            // 의존성 AssetBundle은 자기 자신이 쓰는 에셋 번들의 종속성
            if( bLoadWithDependencies_ && dependencyNames != null )
            {
                for( int i = 0; i < dependencyNames.Length; ++i )
                {
                    string              strDependencyAssetBundleName    = dependencyNames[ i ];
                    // Each dependency is looked up through the loader, and the lookup result is
                    // used without a check.
                    AssetBundleData     dependencyAssetBundleData       = _assetBundleLoaderBase.GetAssetBundleData( strDependencyAssetBundleName );
                    
                    // This bundle's name is given as the referrer, so the dependency is kept
                    // loaded until this bundle releases it.
                    dependencyAssetBundleData.LoadAssetBundle( bLoadWithDependencies_, assetBundleName );
                }
            }
        }

        // 비동기식
        private IEnumerator LoadAssetBundleAsync( bool bLoadWithDependencies_, DelegateAssetBundleLoadComplete delegateAssetBundleLoadComplete_, string strDependenciesAssetBundleName_ = "", DependencyAssetBundleLoadState state_ = null )
        {
            // The parent reads this after starting the coroutine, to learn whether the dependency
            // was already being loaded by someone else.
            if( state_ != null )
                state_.isLoading = assetBundleDataState == E_AssetBundleDataState.LOADING;
            
            // Already loaded: record the holder and fall through to the callback.
            if( assetBundleDataState == E_AssetBundleDataState.LOADED )
            {
                IncreaseReference(strDependenciesAssetBundleName_);
            }
            else if( assetBundleDataState == E_AssetBundleDataState.LOADING )
            {
                IncreaseReference(strDependenciesAssetBundleName_);

                // Another coroutine is loading this bundle, so poll every 0.1 seconds until it
                // reports LOADED before running the callback.
                while( true )
                {
                    if( assetBundleDataState == E_AssetBundleDataState.LOADED )
                        break;
                    
                    yield return YieldInstructionCache.WaitForSeconds(0.1f);
                }
            }
            // 첫 시작
            else
            {
                // Set before any yield so that concurrent requests take the waiting branch instead
                // of loading the bundle a second time.
                assetBundleDataState = E_AssetBundleDataState.LOADING;

                ReadyReferenceList();
                IncreaseReference(strDependenciesAssetBundleName_);

                // The bundle file itself is opened synchronously. Only the wait for dependencies
                // spreads across frames.
                switch( _eAssetBundleType )
                {
                    case AssetBundleLoaderBase.E_AssetBundleType.JSON_DATA:
                        assetbundle = AssetBundle.LoadFromMemory(GetAssetBundleByte());
                        break;
                    case AssetBundleLoaderBase.E_AssetBundleType.RESOURCE:
                        string strPath = Utility.UseStringBuilder( "{0}/{1}", _assetBundleLoaderBase.GetLocalPath(), assetBundleName );
                        
                        assetbundle    = AssetBundle.LoadFromFile( strPath );
                    
                        break;
                }

                // A pooled list may still hold entries from an earlier use, so it is cleared
                // before use and returned to the pool at the end.
                List<AssetBundleData>       listDependency  = Singleton<ObjectPool<List<AssetBundleData>>>.Instance.Get();
                listDependency.Clear();
                
                if( bLoadWithDependencies_ && dependencyNames != null )
                {
                    for( int i = 0; i < dependencyNames.Length; ++i )
                    {
                        string              strDependencyName               = dependencyNames[ i ];
                        AssetBundleData     dependency                      = _assetBundleLoaderBase.GetAssetBundleData(strDependencyName);

                        // The dependency gets this bundle's name as its referrer and no callback,
                        // because completion is detected by polling its state below.
                        DorteRiaDK.Instance.StartCoroutine( dependency.LoadAssetBundleAsync( bLoadWithDependencies_, null, assetBundleName, _dependencyAssetBundleLoadState ) );

                        yield return null;
                        // 코루틴 시작 후 한 프레임 넘긴 뒤에 state_가 true인지 체크가 가능함
                        if( _dependencyAssetBundleLoadState.isLoading == false )
                            listDependency.Add(dependency);

                        // Reset so the next dependency reports into a clean flag. This works
                        // because only one dependency coroutine is started per iteration, one
                        // frame apart.
                        _dependencyAssetBundleLoadState.isLoading = false;
                    }
                }
                
                // Only dependencies that were not already mid-load when started are waited on. For
                // example, if A started from UNLOAD and B was already LOADING, the list is [A] and
                // the loop waits for A alone.
                int nLength = listDependency.Count;
                while( true )
                {
                    bool    bCompleteAll    = true;

                    for( int i = 0; i < nLength; ++i )
                    {
                        E_AssetBundleDataState eAssetBundleDataState = listDependency[ i ].assetBundleDataState;
                        // Any listed dependency still LOADING or UNLOAD restarts the 0.1-second
                        // wait. An empty list ends the loop at once.
                        if( eAssetBundleDataState == E_AssetBundleDataState.LOADING || eAssetBundleDataState == E_AssetBundleDataState.UNLOAD )
                        {
                            bCompleteAll = false;
                            break;
                        }
                    }

                    if( bCompleteAll )
                        break;
                    
                    yield return YieldInstructionCache.WaitForSeconds(0.1f);
                }
                
                // This bundle reports LOADED only after its waited-on dependencies have, so its
                // own waiters see a bundle whose dependencies are ready.
                assetBundleDataState = E_AssetBundleDataState.LOADED;
                _listUsingAsset.Clear();

                Singleton<ObjectPool<List<AssetBundleData>>>.Instance.Release( listDependency );
            }

            // Runs on all three branches. Dependency loads pass null here.
            if( delegateAssetBundleLoadComplete_ != null )
                delegateAssetBundleLoadComplete_();
        }

        // 참고하는 횟수 증가
        private void IncreaseReference( string strDependenciesAssetBundleName_ )
        {
            CreateReferenceList();
            
            // An empty or null name means a direct request, which marks the bundle as held outside
            // any dependency chain. Nothing is added to the referrer list in that case.
            if( string.IsNullOrEmpty( strDependenciesAssetBundleName_ ) )
            {
                isLoadedByDependencies  = false;
                return;
            }
            
            // A referrer is stored once however often it loads this bundle, so a single
            // DecreaseReference call from it is enough to release it.
            if( !_listLoadedReference.Contains( strDependenciesAssetBundleName_ ) )
                _listLoadedReference.Add( strDependenciesAssetBundleName_ );
        }

        // 레퍼런스 리스트가 없으면 생성
        private void CreateReferenceList()
        {
            if( _listLoadedReference == null )
                _listLoadedReference = new List<string>();
        }

        // 레퍼런스 리스트 준비
        private void ReadyReferenceList()
        {
            // The flag is reset to true so that only the current load's IncreaseReference decides
            // whether the bundle is directly held.
            isLoadedByDependencies  = true;

            if( _listLoadedReference == null )
                CreateReferenceList();
            else
                _listLoadedReference.Clear();
        }

        // Assetbundle 바이트 얻어오기
        private byte[] GetAssetBundleByte()
        {
            // The decrypted bytes of the bundle file under the loader's local path, used only for
            // JSON_DATA bundles.
            return AssetBundleLoaderBase.DecryptFile( Utility.UseStringBuilder("{0}/{1}", _assetBundleLoaderBase.GetLocalPath(), assetBundleName ) );
        }
        #endregion Load


        #region Unload
        /* --------------------------------------------------------------------------- */
        // 에셋 번들에서 참조하고 있는 에셋 언로드 ( 참조가 하나도 없다면 AssetBundle 언로드 )
        /* --------------------------------------------------------------------------- */
        public bool UnloadAsset( string strAssetName_ )
        {
            // 해당 에셋 번들이 로드되어져 있는 상태라면
            if( assetbundle != null )
            {
                // An empty name skips the in-use list but still drops the direct hold below.
                if( !string.IsNullOrEmpty( strAssetName_ ) )
                {
                    // 해당 에셋이 사용중인 목록에서 제외
                    if( _listUsingAsset.Contains( strAssetName_ ) )
                        _listUsingAsset.Remove(strAssetName_);
                }
                
                // 예측 : 참조하고 있다는 것은 어딘가에서 에셋을 사용하고 있으므로 언로드 하지 않는다.
                // 일단 ResMgr에서 sharedAssets, Depandency에셋을 사용할 때, 사용중인 리스트를 관리하지 않으므로...
                if( DecreaseReferenceSelf() )
                    UnloadAssetBundle();

                // True means the bundle was loaded when called, whether or not it was unloaded.
                return true;
            }
            
            // Nothing is loaded, so nothing is released.
            return FailUnloadAssetBundle();
        }

        // 에셋번들 언로드 실패
        private bool FailUnloadAssetBundle()
        {
            return false;
        }

        // 종속성을 가지고 있는 에셋 번들 언로드
        private bool UnloadDependencyAssetBundle( string strDependenciesAssetBundleName_ )
        {
            // 에셋 번들이 로드되어져 있는 상태라면
            if( assetbundle != null )
            {
                // Called by a bundle that lists this one as a dependency. This removes that
                // referrer, and this bundle unloads and cascades further once nothing else holds
                // it.
                if( DecreaseReference(strDependenciesAssetBundleName_) )
                    UnloadAssetBundle();

                return true;
            }
            return false;
        }
        
        // 해당 에셋 번들 언로드 & 하위에 위치한 에셋 번들들 역순 언로드
        private void UnloadAssetBundle()
        {
            // This bundle is unloaded first, then each dependency is told that this bundle no
            // longer refers to it.
            Unload();

            // For example, if X depends on S and a bundle Y also refers to S, unloading X removes
            // only X from S's referrers, and S stays loaded until Y releases it too.
            for( int i = 0; i < dependencyNames.Length; ++i )
            {
                string          strAssetBundleName  = dependencyNames[ i ];
                AssetBundleData assetBundleData     = _assetBundleLoaderBase.GetAssetBundleData( strAssetBundleName );
                
                assetBundleData.UnloadDependencyAssetBundle( assetBundleName );
            }
        }
        
        // 단일
        public void Unload()
        {
            // Does nothing on an unloaded bundle. It also leaves reference lists and dependencies
            // untouched, unlike UnloadAssetBundle.
            if( assetbundle == null )
                return;

            // AssetBundle 언로드
            assetbundle.Unload(true);
            // Unload(true) also destroys objects already loaded from the bundle, so assets handed
            // out earlier become invalid.
            assetbundle = null;
            
            assetBundleDataState = E_AssetBundleDataState.UNLOAD;
        }
        #endregion Unload
        
        
        #region GetAsset
        /* --------------------------------------------------------------------------- */
        // 에셋 번들에서 에셋을 가져온다.
        /* --------------------------------------------------------------------------- */
        public T GetAsset<T>( string strAssetName_, bool bAutoLoad_ = false, bool bLoadWithDependencies_ = false ) where T : UnityEngine.Object
        {
            // Auto-loading passes no referrer name, so it counts as a direct hold that only
            // UnloadAsset or DecreaseReferenceSelf releases.
            if(bAutoLoad_)
                LoadAssetBundle( bLoadWithDependencies_ );
            
            // Without auto-load, a bundle that is not loaded yet logs an error and yields null.
            if( assetbundle != null )
            {
                if( !_listUsingAsset.Contains( strAssetName_ ) )
                    _listUsingAsset.Add( strAssetName_ );

                // The name is recorded as in use before loading, so the bundle is not unloaded
                // while the asset is counted as in use.
                return assetbundle.LoadAsset<T>( strAssetName_ );
            }
            else
                Debug.LogError( "AssetBundle is null [assetBundleName_ = " + assetBundleName );

            return null;
        }

        // 비동기 에셋 로드, 참조하고 있는 AssetBundle, 사용중인 에셋 번들이 로드 되어지지 않을 경우 자체적으로 로드 후 처리
        public void GetAssetAsync<T>( string strAssetName_, bool bLoadWithDependencies_, DelegateAssetLoadComplete<T> delegateAssetLoadComplete_ ) where T : UnityEngine.Object
        {
            // The asset request is started only from the bundle-load callback, so it runs after
            // this bundle and its waited-on dependencies are loaded.
            DorteRiaDK.Instance.StartCoroutine( LoadAssetBundleAsync( bLoadWithDependencies_, () =>
            {
                DorteRiaDK.Instance.StartCoroutine( LoadAssetAsync( strAssetName_, bLoadWithDependencies_, delegateAssetLoadComplete_ ) );
            } ) );
        }

        // 비동기식 에셋 로드
        private IEnumerator LoadAssetAsync<T>( string strAssetName_, bool bLoadWithDependencies_, DelegateAssetLoadComplete<T> delegateAssetLoadComplete_ ) where T : UnityEngine.Object
        {
            if( assetbundle != null )
            {
                if( !_listUsingAsset.Contains( strAssetName_ ) )
                    _listUsingAsset.Add( strAssetName_ );

                // Unity's asynchronous asset request, yielded so that the callback fires on the
                // frame the asset is ready.
                AssetBundleRequest assetBundleRequest = assetbundle.LoadAssetAsync<T>( strAssetName_ );
                
                yield return assetBundleRequest;

                // The cast with 'as' gives null when the loaded object is not of type T.
                delegateAssetLoadComplete_( assetBundleRequest.asset as T );
            }
            else
                Debug.LogError( "AssetBundle is null [assetBundleName_ = " + assetBundleName );
        }
        #endregion GetAsset
        
        
        /* --------------------------------------------------------------------------- */
        // 에셋 번들 참조 횟수 감소
        /* --------------------------------------------------------------------------- */
        public bool DecreaseReferenceSelf()
        {
            // Drops the direct hold: the flag becomes true whatever it was, then the unload
            // conditions are checked. The bundle is not unloaded here.
            CreateReferenceList();
            isLoadedByDependencies = true;
            
            return IsValidUnload();
        }

        public bool DecreaseReference( string strAssetBundleName_ )
        {
            CreateReferenceList();
            // Removing a name that is not present changes nothing, and the unload conditions are
            // still checked.
            if( _listLoadedReference.Contains( strAssetBundleName_ ) )
                _listLoadedReference.Remove( strAssetBundleName_ );
            
            return IsValidUnload();
        }

        // 참조하고 있지 않다면 해제 가능
        private bool IsValidUnload()
        {
            // All three holds must be gone: no direct hold, no referring bundle, no asset name in
            // use.
            return isLoadedByDependencies && _listLoadedReference.Count <= 0 && _listUsingAsset.Count <= 0;
        }
    }

    /// <summary>
    /// A mutable flag shared by reference between a parent bundle and the dependency coroutines it
    /// starts.
    /// </summary>
    public class DependencyAssetBundleLoadState
    {
        public bool isLoading;

        public DependencyAssetBundleLoadState()
        {
            isLoading = false;
        }
    }
}
