/*
 * Holds a battle scene's camera, lighting and ground references and prepares them for a fight. In
 * play mode, Awake turns off the battle camera's own camera and tags the object.
 * LoadBattleGroundInfo can swap in a ground prefab, and Initialize then sets up whichever
 * BattleGroundInfo is assigned at that moment, wiring it into the camera view controller and
 * optionally the projector camera. A ground swap therefore has to come before Initialize for the
 * new ground to be set up.
 */
using UnityEngine;


namespace ProjectRpg
{
    public class BattleResource : MonoBehaviour
    {
        [SerializeField]
        public BattleCamera BattleCamera;
        [SerializeField]
        public CameraViewController CameraViewController;
        [SerializeField]
        public BattleGroundInfo BattleGroundInfo;
        [SerializeField]
        public GameObject ResourceObject = null;
        [SerializeField]
        public DungeonIntroCamera IntroCamera;
        [SerializeField]
        public AnimationClip m_directIntroCameraClip;
        [SerializeField]
        public GameObject	CharacterLightObject;
		[SerializeField]
		public GameObject	BakeLightObject;
        [SerializeField]
        public BgMonComponent[] BgMonComponents;

        private void Awake()
        { 
            if (Application.isPlaying == true)
            {
                BattleCamera.TargetCamera.enabled = false;
                gameObject.tag = "BattleResource";
            }
        }

        /// <summary>
        /// Turns character lights on and baked lights off, and either light object may be absent.
        /// The intro camera gets the battle camera plus the optional forced clip, and the projector
        /// camera loads only when asked for.
        /// </summary>
        public void Initialize(bool isLoadProjectorCamera)
        {
            if( CharacterLightObject != null){
                CharacterLightObject.SetActive(true);
            }
            if(BakeLightObject != null){
                BakeLightObject.SetActive(false);
            }
            BattleGroundInfo.Initialize();
            CameraViewController.Initialize(BattleCamera, BattleGroundInfo);

            if (IntroCamera != null)
            { 
                IntroCamera.Initialize(BattleCamera.TargetCamera, m_directIntroCameraClip);
            }

            if (isLoadProjectorCamera == true)
            {
                LoadProjectorCamera();
            }
        }

        
        /// <summary>
        /// An empty name only logs an error. On success the ground is parented here with an
        /// identity local transform, and the old BattleGroundInfo's whole GameObject is destroyed
        /// before the reference moves to the new one; a failed load leaves the old one in place.
        /// </summary>
        public void LoadBattleGroundInfo(string battleGroundPrefabName,bool isUsePool)
        {
            if( string.IsNullOrEmpty(battleGroundPrefabName) == true )
            {
                DalnoTix.LogError("failed load battle ground info : prefab name is empty");
                return;   
            }
            var groundResource = Singleton<ResourceManager>.Instance.LoadEtc(battleGroundPrefabName, isUsePool, this.transform); 
            if (groundResource != null)
            {
                groundResource.transform.localPosition = Vector3.zero;
                groundResource.transform.localRotation = Quaternion.identity;
                groundResource.transform.localScale = Vector3.one;
                if (BattleGroundInfo != null)
                {
                    Object.Destroy(BattleGroundInfo.gameObject);
                }
                BattleGroundInfo = groundResource.GetComponent<BattleGroundInfo>();
                return;
            }
            DalnoTix.LogError("Failed load battle ground info prefab : " + battleGroundPrefabName);
        }

        //---------------------------------------------------------------------
        // ProjectorCamera 의 경우 이펙트나 특정 텍스쳐를 끼얹는 일만 이루어진다. 즉, 로딩이 필요없는 경우엔 호출하지 않아 로딩비용을 줄인다.
        private void LoadProjectorCamera()
        {
            // Skipped on low graphics, when a ProjectorCamera already exists in the scene, or when
            // the asset fails to load; the scene search keeps a second instance from being
            // created.
            if (false == GlobalShaderParameter.IsHighGraphicOption)
            {
                return;
            }

            if (GameObject.FindObjectOfType<ProjectorCamera>() != null)
            {
                return;
            }

            Object model = ResourceManager.LoadAssetPool<Object>("ProjectorCamera");
            if(model == null)
            {
                return;
            }

            GameObject go = ResourceLoader.InstantiatePrefab(model);

            // Unity's bool conversion is false for a null or destroyed object; on success the
            // projector follows the ground's mover transform.
            if ((bool)go)
            {
				go.GetComponent<ProjectorCamera>().SetMover(BattleGroundInfo.MoverObject.transform);
            }
        }

    }
}
