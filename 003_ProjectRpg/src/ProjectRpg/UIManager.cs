/*
 * Keeps one instance that survives scene loads and manages UI prefabs under layer roots configured
 * in the inspector and indexed in Awake. Each LoadUI path checks the layer, instantiates through
 * UIFactory and then runs SetupLoadedUI. SetupLoadedUI sets the layer, runs any setup action
 * registered for the type and hands popups their layer's dark background. Open UIs are found by
 * walking the direct children of a layer root in sibling order, and the dark-background methods
 * hide or show the siblings around a target popup. Update polls the Escape key and sends it to the
 * newest BackButtonEvent subscriber. Opening two particular managed UIs pushes the current BGM
 * onto a stack, which is popped when they close.
 */
using System;
using System.Collections.Generic;
using Protocol;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ProjectRpg.CharacterBoxUI;

namespace ProjectRpg
{
    public class UIManager : MonoBehaviour, IUIManager
    {
        /// <summary>
        /// One inspector entry per layer; the direct children of RootObject are that layer's UIs.
        /// DarkBg is hidden from the inspector and filled in Awake with the first DarkBgUI found
        /// under the root, inactive ones included.
        /// </summary>
        [Serializable]
        public class UILayerInfo
        {
            public UILayer Layer;
            public GameObject RootObject;
            [HideInInspector]
            public DarkBgUI DarkBg;

        }

        /// <summary>
        /// Maps a scene, written as text in the inspector, to its SceneUI. Awake parses SceneName
        /// into the SceneName enum, so the text must match an enum member exactly or the entry is
        /// logged and dropped.
        /// </summary>
        [Serializable]
        public struct SceneUiInfo
        {
            public string SceneName;
            public SceneUI SceneUI;

        }

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance returns what the latest Awake stored,
        /// or null after destruction.
        /// </summary>
        private static UIManager s_instance;

        [SerializeField]
        private Camera m_uiCamera;

        [SerializeField]
        private Canvas m_fixedCanvas;

        [SerializeField]
        private Canvas m_rootCanvas;

        [SerializeField]
        private GameObject m_systemDialogPrefab;

        [SerializeField]
        private GameObject m_systemNoticeUiPrefab;

        [SerializeField]
        private GameObject m_indicatorUI;

        [SerializeField]
        private LoadingUI m_loadingUI;

        [SerializeField]
        private SceneUiInfo[] m_sceneUiInfos;

        [SerializeField]
        public UILayerInfo[] UILayerInfos;

        /// <summary>
        /// Cached lazily by the CanvasScaler property.
        /// </summary>
        private CanvasScaler m_canvasScaler;

        /// <summary>
        /// Camera whose culling mask RefreshEnableBackground set to 0, kept with its earlier mask
        /// so the mask can be restored on a later call; both persist between calls.
        /// </summary>
        private Camera m_bgCamera;
        private int m_bgCameraCullingMask;

        public string currString { get; set; }

        /// <summary>
        /// Cache of UI objects kept across loads, keyed by the UI's type name (typeof(T).Name), not
        /// by prefab name.
        /// </summary>
        private readonly Dictionary<string, GameObject> m_loadedDontDestroyUI = new Dictionary<string, GameObject>();

        private readonly Dictionary<SceneName, SceneUI> m_sceneUiDictionary = new Dictionary<SceneName, SceneUI>();
        /// <summary>
        /// Setup callbacks keyed by the exact runtime type of a loaded UI. SetupLoadedUI looks them
        /// up with GetType(), so a callback registered for a base class does not run for its
        /// subclasses.
        /// </summary>
        private readonly Dictionary<Type, Action<BaseUI>> m_uiSetupActionDictionary = new Dictionary<Type, Action<BaseUI>>();
        /// <summary>
        /// Built in Awake from UILayerInfos and used by every layer lookup here, so a layer missing
        /// from the inspector array makes those lookups return null.
        /// </summary>
        private readonly Dictionary<UILayer, UILayerInfo> m_uiLayerInfoDictionary = new Dictionary<UILayer, UILayerInfo>();

        /// <summary>
        /// When set, the next PopBgm stops the music instead of restoring the previous connection;
        /// it is reset to false on every level load.
        /// </summary>
        [NonSerialized]
        public bool NoPopBgm = false;
        /// <summary>
        /// Earlier BGM connections pushed by PushBgm, newest on top, one for each opening of
        /// TotalWorldMapUI or SelectBattleCharacterUI.
        /// </summary>
        private readonly Stack<SoundConnection> m_soundConnections = new Stack<SoundConnection>();

        /// <summary>
        /// Static Escape-key event; UpdateBackButton invokes only the most recently added handler,
        /// and with no handlers it requests quitting the game instead.
        /// </summary>
        public static event Action BackButtonEvent;

        public static bool IsEnableBackButton
        {
            // The back key is ignored while LoadingManager reports that it is working.
            get { return !Singleton<LoadingManager>.Instance.IsWorking; }
        }

        public static UIManager Instance
        {
            get
            {
                return s_instance;
            }
        }

        public Camera UICamera
        {
            get { return m_uiCamera; }
        }

        public Canvas RootCanvas
        {
            get { return m_rootCanvas; }
        }

        public LoadingUI LoadingUI
        {
            get { return m_loadingUI; }
        }

        public RectTransform HudRectTransform { get; private set; }

        public CanvasScaler CanvasScaler
        {
            get
            {
                // Looks up the scaler on the root canvas on first use; if none is found, null is
                // returned and the lookup is tried again on the next call.
                if (m_canvasScaler == null)
                {
                    m_canvasScaler = RootCanvas.GetComponent<CanvasScaler>();
                    if (m_canvasScaler == null)
                        return null;
                }

                return m_canvasScaler;
            }
        }

        public SceneUI CurrentSceneUi { get; private set; }
        public GameSceneUI CurrentGameSceneUi
        {
            get
            {
                // The as-cast below also yields null when the current scene UI is some other
                // SceneUI type.
                if (CurrentSceneUi == null)
                    return null;

                return CurrentSceneUi as GameSceneUI;
            }
        }

        public bool isSameString
        {
            get
            {
                // True when currString ends with AdminPassword: shorter text fails, and longer
                // text is cut to its last characters before comparing. Example: password length 4
                // and currString length 7 give length 3, so Substring(3) compares the final four
                // characters.
                if (currString.Length < VersionConfig.inst.AdminPassword.Length)
                    return false;

                else if (currString.Length > VersionConfig.inst.AdminPassword.Length)
                {
                    int length = currString.Length - VersionConfig.inst.AdminPassword.Length;
                    string resetString = currString.Substring(length);
                    return VersionConfig.inst.AdminPassword.Equals(resetString);
                }

                return VersionConfig.inst.AdminPassword.Equals(currString);
            }
        }

        public BaseUI currUI { get; set; }

        private bool IsDontDestroyUI<T>() where T : BaseUI
        {
            // Only the direct base type is checked, so a class two levels below ManagedUI or
            // PopupBaseUI gets false here; for a direct subclass, ResourceManager decides by the
            // type name.
            Type baseType = typeof(T).BaseType;
            if (baseType == typeof(ManagedUI) || baseType == typeof(PopupBaseUI))
            {
                string uiName = typeof(T).Name;
                return Singleton<ResourceManager>.Instance.IsDontDestroyUI(uiName);
            }

            return false;
        }

        private void AddLoadedDontDestroyUI(string uiName, GameObject uiObj)
        {
            // A second object under the same name is ignored and the first one stays cached.
            if (!m_loadedDontDestroyUI.ContainsKey(uiName))
                m_loadedDontDestroyUI.Add(uiName, uiObj);
        }

        public bool IsLoadedDontDestroyUI(string uiName)
        {
            // An empty cache, or a null or empty name, answers false without a lookup.
            if (m_loadedDontDestroyUI == null || m_loadedDontDestroyUI.Count == 0 || string.IsNullOrEmpty(uiName))
                return false;

            return m_loadedDontDestroyUI.ContainsKey(uiName);
        }

        private T GetLoadedDontDestroyUI<T>(string prefabName, GameObject parentObj) where T : BaseUI
        {
            // Reuses the cached object when there is one; otherwise it loads the prefab by name
            // under parentObj and caches it under the type name, not under prefabName.
            T uiComp = GetLoadedDontDestroyUI<T>();
            if (uiComp == null)
            {
                uiComp = UIFactory.LoadUI<T>(prefabName, parentObj);
                AddLoadedDontDestroyUI(typeof(T).Name, uiComp.gameObject);
            }

            return uiComp;
        }

        private T GetLoadedDontDestroyUI<T>(GameObject prefab, GameObject parentObj) where T : BaseUI
        {
            // Works like the name-based overload, but instantiates from the given prefab object
            // when nothing is cached.
            T uiComp = GetLoadedDontDestroyUI<T>();
            if (uiComp == null)
            {
                uiComp = UIFactory.LoadUI<T>(prefab, parentObj);
                AddLoadedDontDestroyUI(typeof(T).Name, uiComp.gameObject);
            }

            return uiComp;
        }

        private T GetLoadedDontDestroyUI<T>() where T : BaseUI
        {
            GameObject uiObj;
            // Before reuse, a cached object is moved to the last sibling so it draws above its
            // siblings, then reactivated and re-initialized. An object without a T component
            // returns null and stays cached.
            if (m_loadedDontDestroyUI.TryGetValue(typeof(T).Name, out uiObj))
            {
                T uiComp = uiObj.GetComponent<T>();
                if (uiComp == null)
                    return null;

                uiComp.transform.SetAsLastSibling();
                uiComp.gameObject.SetActive(true);
                uiComp.Initialize();
                return uiComp;
            }

            return null;
        }

        /// <summary>
        /// The stored scene UI is what NotifyWillBeClosedManagedUI forwards to and what
        /// CurrentGameSceneUi casts.
        /// </summary>
        public void SetCurrentSceneUI(SceneUI sceneUI)
        {
            CurrentSceneUi = sceneUI;
        }

        /// <summary>
        /// Returns the SceneUI that Awake registered for the scene, or null when the inspector
        /// listed none.
        /// </summary>
        public SceneUI GetSceneUI(SceneName sceneName)
        {
            SceneUI sceneUi;
            if (m_sceneUiDictionary.TryGetValue(sceneName, out sceneUi))
                return sceneUi;

            return null;
        }

        /// <summary>
        /// Closes the UI first when it is not already closed, so its close handling runs before
        /// UIFactory destroys it.
        /// </summary>
        public void DestroyUI(BaseUI destroyUI)
        {
            if (!destroyUI.IsClosedUI)
                destroyUI.CloseUI();

            UIFactory.DestroyUI(destroyUI);
        }

        /// <summary>
        /// Uses the type name as the prefab name and places the UI on the runtime layer.
        /// </summary>
        public T LoadUI<T>() where T : BaseUI
        {
            string prefabName = typeof(T).Name;
            return LoadUI<T>(prefabName, UILayer.RuntimeLayer);
        }

        public T LoadUI<T>(GameObject prefab) where T : BaseUI
        {
            return LoadUI<T>(prefab, UILayer.RuntimeLayer);
        }

        public T LoadUI<T>(UILayer uiLayer) where T : BaseUI
        {
            string prefabName = typeof(T).Name;
            return LoadUI<T>(prefabName, uiLayer);
        }

        /// <summary>
        /// Popup types may only go on the runtime, system-error or chatting layers, and any
        /// subclass of PopupBaseUI at any depth counts as a popup. For a rejected layer or a layer
        /// without a root, an error is logged and null returned before anything is instantiated.
        /// </summary>
        public T LoadUI<T>(string prefabName, UILayer uiLayer) where T : BaseUI
        {
            Type type = typeof(T);
            if (type.IsSubclassOf(typeof(PopupBaseUI)) && uiLayer != UILayer.RuntimeLayer
                && uiLayer != UILayer.SystemErrorLayer && uiLayer != UILayer.ChattingLayer)
            {
                DalnoTix.LogError("failed LoadUI : [" + type.Name + "] is pupup base ui, but parent is not runtimeLayer.");
                return null;
            }

            var uiRootGameObject = GetLayerRootObject(uiLayer);
            if (uiRootGameObject == null)
            {
                DalnoTix.LogError("failed LoadUI [" + type.Name + "] : invalid parent ui layer(" + uiLayer + ")");
                return null;
            }

            T uiComp = null;
            uiComp = UIFactory.LoadUI<T>(prefabName, uiRootGameObject);
            if (uiComp == null)
                return null;

            // Setup runs only after a successful load, so a null result from UIFactory skips the
            // layer, the setup action and the dark background.
            SetupLoadedUI(uiComp, uiLayer);

            return uiComp;
        }

        public T LoadUI<T>(GameObject prefab, UILayer uiLayer) where T : BaseUI
        {
            // Same checks as the prefab-name overload; only the UIFactory call takes a prefab
            // object instead.
            Type type = typeof(T);
            if (type.IsSubclassOf(typeof(PopupBaseUI)) && uiLayer != UILayer.RuntimeLayer
                 && uiLayer != UILayer.SystemErrorLayer && uiLayer != UILayer.ChattingLayer )
            {
                DalnoTix.LogError("failed LoadUI : [" + type.Name + "] is pupup base ui, but parent is not runtimeLayer.");
                return null;
            }

            var uiRootGameObject = GetLayerRootObject(uiLayer);
            if (uiRootGameObject == null)
            {
                DalnoTix.LogError("failed LoadUI [" + type.Name + "] : invalid parent ui layer(" + uiLayer + ")");
                return null;
            }

            T uiComp = null;
            uiComp = UIFactory.LoadUI<T>(prefab, uiRootGameObject);
            if (uiComp == null)
                return null;
            
            SetupLoadedUI(uiComp, uiLayer);
           

            return uiComp;
        }

        /// <summary>
        /// No layer check here: the UI goes under any given parent and is set up with UILayer.None.
        /// </summary>
        public T LoadUI<T>(GameObject prefab, GameObject parentObj) where T : BaseUI
        {
            T uiComp = UIFactory.LoadUI<T>(prefab, parentObj);
            if (uiComp == null)
                return null;

            SetupLoadedUI(uiComp, UILayer.None);

            return uiComp;
        }

        /// <summary>
        /// Refuses ManagedUI subclasses; other BaseUI types are loaded by type name under the
        /// parent and set up with UILayer.None.
        /// </summary>
        public T LoadBaseUIToParent<T>(GameObject parentObj) where T : BaseUI
        {
            Type type = typeof(T);
            if (type.IsSubclassOf(typeof(ManagedUI)))
            {
                DalnoTix.LogError("failed LoadBaseUIToParent : [" + type.Name + "] is not base ui.");
                return null;
            }

            string prefabName = typeof(T).Name;
            T uiComp = UIFactory.LoadUI<T>(prefabName, parentObj);
            if (uiComp == null)
                return null;

            SetupLoadedUI(uiComp, UILayer.None);

            return uiComp;
        }

        /// <summary>
        /// The HUD layer is not one of the layers allowed for popups, so asking for a PopupBaseUI
        /// subclass here logs an error and returns null.
        /// </summary>
        public T LoadUIOnHudLayer<T>(GameObject prefab) where T : BaseUI
        {
            return LoadUI<T>(prefab, UILayer.HudLayer);
        }

        public T LoadUIOnHudLayer<T>() where T : BaseUI
        {
            return LoadUI<T>(UILayer.HudLayer);
        }

        /// <summary>
        /// Scans only the direct children of the layer root, in sibling order, and returns the
        /// first T that is not closed. Inactive children are skipped unless isIncludeDeactive is
        /// set, and UIs nested deeper are not found.
        /// </summary>
        public T GetOpenedUI<T>(UILayer uiLayer = UILayer.RuntimeLayer, bool isIncludeDeactive = false) where T : BaseUI
        {
            var uiRoot = GetLayerRootObject(uiLayer);
            if (uiRoot == null)
                return null;

            for (int i = 0; i < uiRoot.transform.childCount; ++i)
            {
                Transform childObj = uiRoot.transform.GetChild(i);
                if (childObj == null)
                    continue;

                T uiComp = childObj.GetComponent<T>();
                if (uiComp == null || uiComp.IsClosedUI)
                    continue;

                if (isIncludeDeactive || childObj.gameObject.activeSelf)
                    return uiComp;
            }

            return null;
        }

        public void SetSystemNotice(string message)
        {
            // Reuses a notice already open on the system-error layer, or else loads one there from
            // the prefab, and then passes the message to it.
            SystemNoticeUI systemNoticeUI = SystemNoticeUI.IsOpen
                ? GetOpenedUI<SystemNoticeUI>(UILayer.SystemErrorLayer, false)
                : LoadUI<SystemNoticeUI>(m_systemNoticeUiPrefab, UILayer.SystemErrorLayer);

            if (systemNoticeUI == null)
                return;

            systemNoticeUI.SetMessage(message);
        }

        public void ClearUISetupActions()
        {
            m_uiSetupActionDictionary.Clear();
        }

        /// <summary>
        /// Registering the same type twice throws ArgumentException from Dictionary.Add, unless
        /// ClearUISetupActions ran in between.
        /// </summary>
        public void SetUISetupAction(Type type, Action<BaseUI> uiSetupAction)
        {
            if (type == null || !type.IsSubclassOf(typeof(BaseUI)))
            {
                DalnoTix.LogError("failed SetUISetupAction : (type is null) or (type is not BaseUI).");
                return;
            }

            m_uiSetupActionDictionary.Add(type, uiSetupAction);
        }

        public void OpenSystemDialog(string message, Action actionOk, Action actionCancel, UILayer uiLayer = UILayer.None)
        {
            // With UILayer.None, the dialog goes to the chatting layer when any chat child is
            // active, and otherwise to the runtime layer. The last argument, false, differs from
            // the error dialogs, which pass true.
            if (uiLayer == UILayer.None)
                uiLayer = GetCurrentTopRuntimeUiLayer();

            var ui = LoadUI<SystemDialog>(m_systemDialogPrefab, uiLayer);
            if (ui == null)
                return;

            SetSystemDialogeDepth(ui);
            ui.OpenOkCancelDialog(message, actionOk, actionCancel, false);
        }

        public void OpenSystemDialog(string message, Action actionOk = null, UILayer uiLayer = UILayer.None)
        {
            if (uiLayer == UILayer.None)
                uiLayer = GetCurrentTopRuntimeUiLayer();

            var ui = LoadUI<SystemDialog>(m_systemDialogPrefab, uiLayer);
            if (ui == null)
                return;

            SetSystemDialogeDepth(ui);
            ui.OpenOkDialog(message, actionOk, false);
        }

        public void OpenSystemDialogMaintenance(string message, System.Action actionOk, UILayer uiLayer = UILayer.None)
        {
            if (uiLayer == UILayer.None)
                uiLayer = GetCurrentTopRuntimeUiLayer();

            var uiComp = LoadUI<SystemDialog>(m_systemDialogPrefab, uiLayer);
            if (uiComp == null)
                return;

            // Marks the dialog as currUI and turns its system button event on. The lambda appended
            // below turns it off again after the caller's OK action runs, and += on a null
            // actionOk leaves just the lambda.
            currUI = uiComp;
            uiComp.ActiveSystemBtnEvent(true);

            actionOk += () => {
                uiComp.ActiveSystemBtnEvent(false);
            };

            SetSystemDialogeDepth(uiComp);
            uiComp.OpenOkDialog(message, actionOk, false);
        }

        public void OpenSystemErrorDialog(string message, Action actionOk, Action actionCancel)
        {
            // Logs before loading, so the message is recorded even if the dialog cannot be
            // created.
            DalnoTix.LogError("[System Error Dialog]: " + message, true);

            // Always placed on the system-error layer, whatever layer is currently on top.
            var ui = LoadUI<SystemDialog>(m_systemDialogPrefab, UILayer.SystemErrorLayer);
            if (ui == null)
                return;

            SetSystemDialogeDepth(ui);
            ui.OpenOkCancelDialog(message, actionOk, actionCancel, true);
        }

        public void OpenSystemErrorDialog(string message, Action actionOk)
        {
            DalnoTix.LogError("[System Error Dialog]: " + message, true);

            var ui = LoadUI<SystemDialog>(m_systemDialogPrefab, UILayer.SystemErrorLayer);
            if (ui == null)
                return;

            SetSystemDialogeDepth(ui);
            ui.OpenOkDialog(message, actionOk, true);
        }

        public void OpenShopUI(ShopType shopType)
        {
            // Reuses the shop open on the runtime layer or loads a new one; OpenShop is then
            // called with the requested type in both cases.
            ShopUI ui = ShopUI.IsOpen
                         ? GetOpenedUI<ShopUI>(UILayer.RuntimeLayer, false)
                         : LoadUI<ShopUI>();

            if (ui == null)
                return;

            ui.OpenShop(shopType);
        }

        /// <summary>
        /// UI 를 오픈합니다. 다른 UI 가 이미 오픈된 상태면 BoxState 만 변경해 줍니다.
        /// </summary>
        public void OpenCharacterBoxUI(CharacterBoxUI.BoxState boxState = CharacterBoxUI.BoxState.Info, Action onClose = null)
        {
            // When the box is already open, only its state is changed and onClose is not
            // subscribed; the callback is attached only to a freshly loaded box.
            if (CharacterBoxUI.CharacterBoxUI.IsOpen)
            {
                var ui = GetOpenedUI<CharacterBoxUI.CharacterBoxUI>(UILayer.RuntimeLayer);
                if (ui != null)
                    ui.OpenUI(boxState);
            }
            else
            {
                var ui = LoadUI<CharacterBoxUI.CharacterBoxUI>();
                if (ui != null)
                {
                    ui.OpenUI(boxState);
                    ui.OnActionCloseUI += onClose;
                }
            }
        }

        /// <summary>
        /// 전투 혹은 친구방 보드.
        /// 
        /// uiLayer : (param)uiLayer 에 준 값대로 로딩. (친구방은 RuntimeLayer)
        /// </summary>
        public void OpenCharacterBoardUI(CharacterData characterData, long charUid = 0, UILayer uiLayer = UILayer.RuntimeLayer)
        {
            CharacterBoardUI ui = null;
            if (CharacterBoardUI.IsOpen)
            {
                // A board that is open on a different layer than the one requested is destroyed
                // and reloaded on the requested layer. Every layer is searched for the open board.
                ui = GetOpenedUI<CharacterBoardUI>(UILayer.RuntimeLayer);
                foreach (UILayerInfo info in UILayerInfos)
                {
                    if (ui == null)
                        ui = GetOpenedUI<CharacterBoardUI>(info.Layer);
                }
                if (ui != null && ui.GetRootUILayer() != uiLayer)
                {
                    ui.DestroyUI();
                    ui = null;
                }
            }

            if (ui == null)
            {
                ui = LoadUI<CharacterBoardUI>(uiLayer);   
            }

            // SetUI runs on the reused board and on a newly loaded one alike.
            if (ui != null)
                ui.SetUI(characterData, charUid);
        }

        /// <summary>
        /// SelectBattleCharacter 오픈(던전)
        /// </summary>
        public void OpenSelectBattleCharacterUI(DungeonID dungeonID, SelectBattleCharacterUI.BattleType battleType,  ArenaMatchType arenaMatchType ,Action<DungeonID> onActionBattleStart = null, Action onActionBattleCancel = null, Action onActionOpenFriendUI = null)
        {
            // Loads a new UI on each call without looking for an open one, and adds each non-null
            // callback to its event.
            var ui = LoadUI<SelectBattleCharacterUI>();
            if (ui != null)
            {
                ui.SetupUI(dungeonID, battleType, arenaMatchType);

                if( onActionBattleStart != null)
                    ui.OnActionBattleStart += onActionBattleStart;

                if( onActionBattleCancel != null)
                    ui.OnActionBattleCancel += onActionBattleCancel;

                if (onActionOpenFriendUI != null)
                    ui.OnActionOpenFriendUI += onActionOpenFriendUI;
            }
        }

        /// <summary>
        /// A battle start that asks the server first: the auth callback, when given, takes the
        /// place of the plain start.
        /// </summary>
        public void OpenSelectBattleCharacterUI(DungeonID dungeonID, SelectBattleCharacterUI.BattleType battleType, ArenaMatchType arenaMatchType, Action<DungeonID> onActionBattleStart, Action<DungeonID> onActionBattleAuth, Action onActionBattleCancel)
        {
            OpenSelectBattleCharacterUI(dungeonID, battleType, arenaMatchType, onActionBattleAuth ?? onActionBattleStart, onActionBattleCancel);
        }

        /// <summary>
        /// 아레나 UI 오픈
        /// </summary>
        public void OpenArenaUI(ArenaMatchType matchType, Action<ArenaMatchType, long, int, long> onActionSelectArenaBattle, Action onActionCancelArenaBattle = null)
        {
            // An existing instance is only reopened with the new match type; the callbacks are
            // subscribed only when a new ArenaUI is loaded.
            if (ArenaUI.Instance != null)
            {
                ArenaUI.Instance.OpenUI(matchType);
            }
            else
            {
                var ui = LoadUI<ArenaUI>();
                ui.OpenUI(matchType);
                if (onActionSelectArenaBattle != null)
                    ui.OnActionSelectArenaBattle += onActionSelectArenaBattle;

                if (onActionCancelArenaBattle != null)
                    ui.OnActionCancelArenaBattle += onActionCancelArenaBattle;
            }
        }

        /// <summary>
        /// 이미 오픈한 managed ui 갯수
        /// </summary>
        public int GetActivatedManagedUiCountInRuntimeLayer(UILayer uiLayer, List<ManagedUI> layerUiList = null)
        {
            // Counts the direct children of the given layer's root whose ManagedUI reports
            // IsActive, whichever layer is passed. Each counted UI is appended to layerUiList when
            // a list is given; the list is not cleared first.
            GameObject root = GetLayerRootObject(uiLayer);
            if (root == null)
            {
                DalnoTix.LogError("not found : " + uiLayer);
                return 0;
            }

            if (root.transform.childCount < 1)
                return 0;

            int activeCount = 0;

            foreach (Transform childObj in root.transform)
            {
                ManagedUI ui = childObj.GetComponent<ManagedUI>();
                if (ui != null)
                {
                    if (ui.IsActive())
                    {
                        if (layerUiList != null)
                            layerUiList.Add(ui);

                        ++activeCount;
                    }
                }
            }

            return activeCount;
        }

        /// <summary>
        /// 다크 배경의 위치를 리프레쉬
        /// </summary>
        public void OnRuntimeDarkBgEnable(UILayer uiLayer, PopupBaseUI targetUI)
        {
            // Nothing is done for a null target or for one whose IsDestroyUIbyCreateOtherUI flag
            // is set.
            if (targetUI == null)
                return;

            if (targetUI.IsDestroyUIbyCreateOtherUI)
                return;

            GameObject root = GetLayerRootObject(uiLayer);
            if (root == null)
            {
                DalnoTix.LogError("not found ui layer : " + uiLayer);
                return;
            }

            if (root.transform.childCount < 1)
                return;

            // With a single child there are no siblings to hide or show, so only the layer's dark
            // background is refreshed.
            if (root.transform.childCount == 1)
            {
                DarkBgUI ui = GetLayerDarkBgUI(uiLayer);
                ui.Refresh();
                return;
            }

            // Walks the children in sibling order. Those before the target are hidden, the target
            // is shown, and those after it are shown until a popup that is closed or has no dark
            // background. Example: children A, B, T, C, D, where D is a closed popup, hides A and
            // B, shows T and C, and leaves D as it is.
            bool bFoundTargetUi = false;

            for (int i = 0; i < root.transform.childCount; ++i)
            {
                Transform childObj = root.transform.GetChild(i);
                if (childObj == null)
                    continue;

                BaseUI childUI = childObj.GetComponent<BaseUI>();
                if (childUI == null)
                    continue;

                PopupBaseUI popupBaseUI = childObj.GetComponent<PopupBaseUI>();
                if (popupBaseUI != null && popupBaseUI == targetUI)
                {
                    if (!popupBaseUI.gameObject.activeSelf)
                        popupBaseUI.SetActiveByUiOverDraw(true);

                    bFoundTargetUi = true;
                }
                else if (bFoundTargetUi)
                {
                    // The stop check applies only to popups; a non-popup child after the target is
                    // always shown.
                    if (popupBaseUI != null
                        && (popupBaseUI.IsClosedUI || popupBaseUI.DarkBgType == DarkBgUI.BgType.None))
                    {
                        break;
                    }

                    if (!childUI.gameObject.activeSelf)
                        childUI.SetActiveByUiOverDraw(true);
                }
                else
                {
                    if (childUI.gameObject.activeSelf)
                        childUI.SetActiveByUiOverDraw(false);
                }
            }
        }

        /// <summary>
        /// Shows every direct child UI that is neither closed nor closing, which undoes the hiding
        /// done by OnRuntimeDarkBgEnable.
        /// </summary>
        public void OnRuntimeDarkBgDisable(UILayer uiLayer)
        {
            GameObject root = GetLayerRootObject(uiLayer);
            if (root == null)
            {
                DalnoTix.LogError("not found ui layer : " + uiLayer);
                return;
            }

            for (int i = 0; i < root.transform.childCount; ++i)
            {
                Transform childObj = root.transform.GetChild(i);
                if (childObj == null)
                    continue;

                BaseUI childUI = childObj.GetComponent<BaseUI>();
                if (childUI == null)
                    continue;

                if (childUI.IsClosedUI == false && childUI.IsClosing == false)
                {
                    childUI.SetActiveByUiOverDraw(true);
                }
            }
        }

        /// <summary>
        /// Acts only when the popup sits directly under its layer's root. When that root has
        /// exactly two children, every DarkBgUI among them is switched off.
        /// </summary>
        public void OnNoneTypePopupClose(PopupBaseUI popupBaseUI)
        {
            GameObject root = GetLayerRootObject(popupBaseUI.GetRootUILayer());
            if (root == null)
            {
                DalnoTix.LogError("not found ui layer : " + popupBaseUI.GetRootUILayer());
                return;
            }

            if (popupBaseUI.transform.parent != root.transform)
                return;

            if (root.transform.childCount == 2)
            {
                for (int i = 0; i < root.transform.childCount; ++i)
                {
                    Transform childObj = root.transform.GetChild(i);
                    if (childObj == null)
                        continue;

                    DarkBgUI childUI = childObj.GetComponent<DarkBgUI>();
                    if (childUI == null)
                        continue;

                    childUI.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Refreshes each layer's dark background found in Awake and skips layers without one.
        /// </summary>
        public void RefreshDarkBg()
        {
            foreach (UILayerInfo info in UILayerInfos)
            {
                if (info.DarkBg != null)
                    info.DarkBg.Refresh();
            }
        }

        /// <summary>
        /// Only layers whose dark background uses background disabling are considered, and if there
        /// are none nothing changes. If any of them does not need the background, the fixed canvas
        /// is disabled and the main camera's culling mask is saved and set to 0. Otherwise the
        /// canvas is enabled and a saved mask is restored.
        /// </summary>
        public void RefreshEnableBackground()
        {
            bool isUseBackgroundDisable = false;
            bool isOneLayerNotUsedBg = false;

            foreach (UILayerInfo info in UILayerInfos)
            {
                if (info.DarkBg == null)
                    continue;
                if (info.DarkBg.UseBackgroundDisable == false)
                    continue;

                isUseBackgroundDisable = true;
                if (info.DarkBg.IsEnableBackground == false)
                {
                    isOneLayerNotUsedBg = true;
                    break;
                }
            }

            if (isUseBackgroundDisable == false)
                return;

            m_fixedCanvas.enabled = (isOneLayerNotUsedBg == false);//하나라도 불필요하면 false
            if (isOneLayerNotUsedBg)
            {
                m_bgCamera = Camera.main;
                // A mask that is already 0 is not saved, so repeated calls do not overwrite the
                // stored mask with 0.
                if (m_bgCamera && m_bgCamera.cullingMask != 0)
                {
                    m_bgCameraCullingMask = m_bgCamera.cullingMask;
                    m_bgCamera.cullingMask = 0;
                }
            }
            else
            {
                // Restores only when a camera and a nonzero mask were saved. m_bgCamera is
                // cleared, but the saved mask value is kept.
                if (m_bgCamera && m_bgCameraCullingMask != 0)
                {
                    m_bgCamera.cullingMask = m_bgCameraCullingMask;
                    m_bgCamera = null;
                }
            }
        }

        public bool IsPointerOverUIObject(TapGesture tapGesture)
        {
            // A null gesture counts as not being over the UI.
            if (tapGesture == null)
                return false;

            return IsPointerOverUIObject(tapGesture.ScreenPosition);
        }

        public bool IsPointerOverUIObject(Vector2 screenPosition)
        {
            // Raycasts the fixed canvas first and then the root canvas into one shared results
            // list, returning true on the first hit. Each canvas present needs a GraphicRaycaster
            // component.
            var currEvent = new PointerEventData(EventSystem.current) { position = screenPosition };
            var results = new List<RaycastResult>();

            if (m_fixedCanvas != null)
            {
                GraphicRaycaster gr = m_fixedCanvas.gameObject.GetComponent<GraphicRaycaster>();
                gr.Raycast(currEvent, results);
                if (results.Count > 0)
                    return true;
            }

            if (m_rootCanvas != null)
            {
                GraphicRaycaster gr = m_rootCanvas.gameObject.GetComponent<GraphicRaycaster>();
                gr.Raycast(currEvent, results);
                if (results.Count > 0)
                    return true;
            }

            return false;
        }

        public void ShowIndicatorUI()
        {
            m_indicatorUI.SetActive(true);
        }

        public bool IsShowIndicatorUI()
        {
            return m_indicatorUI.activeSelf;
        }

        public void SetIndicatorUIMessage(string message)
        {
            // Writes to the first Text component found under the indicator object.
            Text indicatorLabel = m_indicatorUI.GetComponentInChildren<Text>();
            indicatorLabel.text = message;
        }

        public void HideIndicatorUI()
        {
            m_indicatorUI.SetActive(false);
        }

        public void NotifyCompleteOpenManagedUI(ManagedUI ui)
        {
            // Opening a managed UI only drives the music switch in PushBgm.
            PushBgm(ui);
        }

        private void PushBgm(BaseUI ui)
        {
            // Only TotalWorldMapUI and SelectBattleCharacterUI change the music. For them, the
            // current connection is pushed, the UI's own BGM starts, and PopBgm is tied to the
            // close event so the pushed connection comes back when the UI closes. The type match
            // is exact, so subclasses change nothing.
            if (ui.GetType() == typeof(TotalWorldMapUI))
            {
                m_soundConnections.Push(SoundManager.GetCurrentSoundConnection());
                SoundManager.PlayConnection(SoundNames.Bgm.WorldMap, false);
                ui.OnActionCloseUI += PopBgm;
            }
            else if (ui.GetType() == typeof(SelectBattleCharacterUI))
            {
                m_soundConnections.Push(SoundManager.GetCurrentSoundConnection());
                SoundManager.PlayConnection(SoundNames.Bgm.SelectBattleCharacter, false);
                ui.OnActionCloseUI += PopBgm;
            }
        }

        private void PopBgm()
        {
            // Music stops instead of being restored when the stack is empty, the popped entry is
            // null, it was a play-once track, or NoPopBgm is set; otherwise the popped connection
            // plays again.
            if (m_soundConnections.Count == 0)
            {
                SoundManager.StopMusic();
                return;
            }

            try
            {
                SoundConnection connection = m_soundConnections.Pop();
                if (connection == null)
                {
                    SoundManager.StopMusic();
                    return;
                }

                if (connection.playMethod == SoundManager.PlayMethod.OncePlayThrough)
                {
                    SoundManager.StopMusic();
                    return;
                }

                if (NoPopBgm)
                {
                    SoundManager.StopMusic();
                    return;
                }

                SoundManager.PlayConnection(connection, false);
            }
            catch (InvalidOperationException)
            {
                // Any InvalidOperationException while popping or playing also ends with the music
                // stopped.
                SoundManager.StopMusic();
            }
        }

        public void NotifyWillBeClosedManagedUI(ManagedUI ui)
        {
            // A null UI is recorded in the error report log but is still passed on to the current
            // scene UI.
            if (ui == null)
            {
                ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 0, "ManagedUI is Null");
            }

            if (CurrentSceneUi != null)
                CurrentSceneUi.NotifyWillBeClosedManagedUI(ui);
        }

        public UILayer GetRootUILayer(GameObject uiGameObject)
        {
            // Walks from the object up through its parents. The first BaseUI found answers with
            // its own layer, and a layer root object answers with its layer. A null object, or a
            // walk that finds neither, logs a warning and falls back to the runtime layer.
            if (uiGameObject == null)
            {
                DalnoTix.LogWarning("GetRootUILayer - ui game object is null");
                return UILayer.RuntimeLayer;
            }

            for (Transform current = uiGameObject.transform; current != null; current = current.parent)
            {
                BaseUI ui = current.GetComponent<BaseUI>();
                if (ui != null)
                    return ui.GetRootUILayer();

                UILayer uiLayer;
                if (TryIsRootUiLayerObject(current.gameObject, out uiLayer))
                {
                    return uiLayer;
                }
            }

            DalnoTix.LogWarning("not found root ui layer(" + uiGameObject.name + ")");
            return UILayer.RuntimeLayer;
        }

        public void EnableWorldCanvas(Camera targetCamera)
        {
            // Shows the HUD layer root, which Awake hides.
            GameObject root = GetLayerRootObject(UILayer.HudLayer);
            if(root != null)
                root.SetActive(true);
        }

        public void DisableWorldCanvas()
        {
            GameObject root = GetLayerRootObject(UILayer.HudLayer);
            if (root != null)
                root.SetActive(false);
        }

        private UILayerInfo GetUILayerInfo(UILayer uiLayer)
        {
            UILayerInfo uiInfo;
            if (m_uiLayerInfoDictionary.TryGetValue(uiLayer, out uiInfo))
                return uiInfo;

            return null;
        }

        private GameObject GetLayerRootObject(UILayer uiLayer)
        {
            UILayerInfo uiInfo = GetUILayerInfo(uiLayer);
            if (uiInfo != null)
                return uiInfo.RootObject;

            return null;
        }

        private UILayer GetCurrentTopRuntimeUiLayer()
        {
            // Dialogs go to the chatting layer if any direct child of the chatting root is active,
            // and otherwise to the runtime layer.
            GameObject chattingLayer = GetLayerRootObject(UILayer.ChattingLayer);
            if (chattingLayer != null)
            {
                foreach (Transform child in chattingLayer.transform)
                {
                    if (child.gameObject.activeSelf)
                        return UILayer.ChattingLayer;
                }
            }

            return UILayer.RuntimeLayer;
        }

        private DarkBgUI GetLayerDarkBgUI(UILayer uiLayer)
        {
            // Null when the layer is unknown or when Awake found no DarkBgUI under its root.
            UILayerInfo uiInfo = GetUILayerInfo(uiLayer);
            if (uiInfo != null)
                return uiInfo.DarkBg;

            return null;
        }

        private void SetupLoadedUI(BaseUI uiComp, UILayer uiLayer)
        {
            // The layer is set before the setup action runs, so the action sees it. Popups then
            // receive their layer's dark background, which is null for a layer without one, and
            // for UILayer.None unless None is registered.
            uiComp.SetUiLayer(uiLayer);

            Action<BaseUI> action;
            if (m_uiSetupActionDictionary.TryGetValue(uiComp.GetType(), out action))
                action(uiComp);

            var popupUi = uiComp as PopupBaseUI; 
            if (popupUi != null)
            {
                DarkBgUI darkBg = GetLayerDarkBgUI(uiLayer);
                popupUi.SetDarkBg(darkBg);
            }
        }

        private void UpdateBackButton()
        {
            // On Escape, and only when no loading is in progress, the last entry of the invocation
            // list, which is the newest subscriber, is invoked. During a scenario it goes through
            // BackButtonProcessOnScenarioActive instead. With no subscribers the game asks to
            // quit.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (IsEnableBackButton == false)
                    return;

                if (BackButtonEvent != null)
                {
                    Delegate[] delegates = BackButtonEvent.GetInvocationList();
                    if (0 < delegates.Length)
                    {
                        Delegate del = delegates[delegates.Length - 1];
                        if (del != null)
                        {
                            if (ScenarioManager.IsScenarioActivated)
                            {
                                BackButtonProcessOnScenarioActive(del);
                            }
                            else
                            {
                                del.DynamicInvoke();
                            }
                        }
                    }
                }
                else
                {
                    SystemErrorHandler.RequestQuitGame();
                }
            }
        }

        private void BackButtonProcessOnScenarioActive(Delegate action)
        {
            // During a scenario, a back press reaches its handler only when that handler belongs
            // to a SystemDialog under the system-error layer root. If the handler is not a
            // SystemDialog with a parent, the tutorial skip UI takes the press when it exists. Any
            // other case, including a SystemDialog on another layer, requests quitting the game.
            bool isProcessing = false;

            // 1. Close Dialog
            var systemDialog = action.Target as SystemDialog;
            if (systemDialog != null && systemDialog.transform.parent != null)
            {
                if (systemDialog.transform.parent.gameObject == GetLayerRootObject(UILayer.SystemErrorLayer))
                {
                    isProcessing = true;
                    action.DynamicInvoke();
                }
            }
            // 2. Tutorial Skip UI
            else if (Singleton<ScenarioManager>.Instance.TutorialSkipUI != null)
            {
                isProcessing = true;
                Singleton<ScenarioManager>.Instance.TutorialSkipUI.OnEventBackButton();
            }

            // 3. Open Quit Game Dialog
            if (isProcessing == false)
            {
                SystemErrorHandler.RequestQuitGame();
            }
        }

        #region HUD Canvas OnOff

        public void SortHud()
        {
            // Reorders the HUD children that hold a CharacterHudUI by their FollowTransformUI
            // Depth, highest first, giving them sibling indices 0, 1, 2 and so on. Later siblings
            // draw on top, so the lowest Depth ends up in front. Example: depths 3, 1, 2 sort to
            // 3, 2, 1. Nothing is done while the HUD layer is inactive.
            GameObject hudLayer = GetLayerRootObject(UILayer.HudLayer);
            if (hudLayer == null)
            {
                DalnoTix.LogError("not found root hud layer.");
                return;
            }

            if (hudLayer.activeSelf == false)
                return;

            List<FollowTransformUI> hudList = new List<FollowTransformUI>();
            foreach (Transform child in hudLayer.transform)
            {
                if (child.GetComponent<CharacterHudUI>() != null)
                    hudList.Add(child.GetComponent<FollowTransformUI>());
            }

            hudList.Sort(delegate(FollowTransformUI x, FollowTransformUI y)
            {
                return y.Depth.CompareTo(x.Depth);
            }
            );

            for (int i = 0; i < hudList.Count; ++i)
                hudList[i].transform.SetSiblingIndex(i);
        }
        #endregion

        private void OnDestroy()
        {
            s_instance = null;
        }

        private void Awake()
        {
            // The instance is registered first, so Instance is set as soon as Awake runs; outside
            // play mode DontDestroyOnLoad is not called.
            s_instance = this;
            if (Application.isPlaying)
                DontDestroyOnLoad(gameObject);

            m_indicatorUI.SetActive(false);

            foreach (SceneUiInfo info in m_sceneUiInfos)
            {
                if (string.IsNullOrEmpty(info.SceneName))
                    continue;

                try
                {
                    // Enum.Parse is case-sensitive here. An unknown name and a scene listed twice
                    // both throw ArgumentException, which is logged, and the entry is skipped.
                    var sceneName = (SceneName)Enum.Parse(typeof(SceneName), info.SceneName);
                    m_sceneUiDictionary.Add(sceneName, info.SceneUI);
                }
                catch (Exception e)
                {
                    DalnoTix.LogError(e.Message);
                }
            }

            foreach (UILayerInfo info in UILayerInfos)
            {
                // The true argument makes inactive dark backgrounds count too, and each one found
                // is told its layer.
                info.DarkBg = info.RootObject.GetComponentInChildren<DarkBgUI>(true);
                if (info.DarkBg != null)
                    info.DarkBg.SetUILayer(info.Layer);

                // Each layer may appear only once in UILayerInfos: Dictionary.Add throws on a
                // repeat, and this loop has no catch.
                m_uiLayerInfoDictionary.Add(info.Layer, info);

                switch (info.Layer)
                {
                    case UILayer.HudLayer:
                        {
                            // The HUD root is stored as a RectTransform and hidden until
                            // EnableWorldCanvas shows it.
                            HudRectTransform = info.RootObject.transform as RectTransform;
                            info.RootObject.SetActive(false);
                            break;
                        }
                }
            }
        }

        private void Update()
        {
            UpdateBackButton();
        }

        private void OnLevelWasLoaded(int level)
        {
            // The stack is cleared on every level load, so a UI that closes afterwards finds it
            // empty and PopBgm stops the music.
            NoPopBgm = false;
            m_soundConnections.Clear();
        }

        private void SetSystemDialogeDepth(SystemDialog systemDialog)
        {
            // Keeps x and y and sets the local z to a fixed -1500.
            Vector3 pos = systemDialog.gameObject.transform.localPosition;
            pos.z = -1500.0f;
            systemDialog.gameObject.transform.localPosition = pos;
        }

        public void DisableUILayCastAll()
        {
            // Turns off the GraphicRaycaster on both canvases; EnableUILayCastAll turns both back
            // on.
            m_fixedCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            m_rootCanvas.GetComponent<GraphicRaycaster>().enabled = false;
        }

        public void EnableUILayCastAll()
        {
            m_fixedCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            m_rootCanvas.GetComponent<GraphicRaycaster>().enabled = true;
        }

        public Vector2 ConvertToReferenceScreenPoint(float screenPosX, float screenPosY)
        {
            // Maps a screen pixel to the canvas scaler's reference resolution by proportion.
            // Example: on a 1920x1080 screen with a 1280x720 reference, (960, 540) gives scales of
            // 0.5 and 0.5 and returns (640, 360).
            float scaleX = screenPosX / Screen.width;
            float scaleY = screenPosY / Screen.height;

            return new Vector2(scaleX * CanvasScaler.referenceResolution.x, scaleY * CanvasScaler.referenceResolution.y);
        }

        public void DestroyUIInLayer(UILayer uiLayer)
        {
            GameObject parent = GetLayerRootObject(uiLayer);
            if (parent != null)
            {
                // UIs are collected first and destroyed afterwards, so the DestroyUI calls do not
                // change the child list while it is being walked.
                List<BaseUI> uiList = new List<BaseUI>();
                for (int i = 0; i < parent.transform.childCount; ++i)
                {
                    Transform childObj = parent.transform.GetChild(i);
                    if (childObj != null && childObj.GetComponent<BaseUI>() != null)
                        uiList.Add(childObj.GetComponent<BaseUI>());
                }

                foreach (BaseUI ui in uiList)
                    ui.DestroyUI();
            }
        }

        public void SetVillageFixedCanvasActive(bool bActive)
        {
            // Changes the fixed canvas and the runtime layer's dark background only when their
            // state differs from the request.
            if (m_fixedCanvas.gameObject.activeSelf != bActive)
                m_fixedCanvas.gameObject.SetActive(bActive);

            var darkBg = GetLayerDarkBgUI(UILayer.RuntimeLayer);
            if (darkBg.isActiveAndEnabled != bActive)
                darkBg.SetActive(bActive);
        }

        public bool IsActiveManagedUI(UILayer uiLayer, Type classType)
        {
            // True only for an exact type match among the active ManagedUI children of the layer
            // root; a type that is not a ManagedUI subclass gets false at once.
            if (classType == null || classType.IsSubclassOf(typeof(ManagedUI)) == false)
                return false;

            GameObject root = GetLayerRootObject(uiLayer);
            if (root == null)
                return false;

            if (root.transform.childCount < 1)
                return false;

            foreach (Transform childObj in root.transform)
            {
                ManagedUI ui = childObj.GetComponent<ManagedUI>();
                if (ui != null)
                {
                    if (ui.IsActive() && ui.GetType() == classType)
                        return true;
                }
            }

            return false;
        }

        public bool TryIsRootUiLayerObject(GameObject obj, out UILayer uiLayer)
        {
            // Compares obj with each configured layer root in turn; when nothing matches, uiLayer
            // is left as UILayer.None.
            uiLayer = UILayer.None;
            foreach (UILayerInfo info in UILayerInfos)
            {
                if (info.RootObject == obj)
                {
                    uiLayer = info.Layer;
                    return true;
                }
            }

            return false;
        }
    }
}
