using System;
using System.Collections;
using Protocol;
using UnityEngine;

namespace ProjectRpg
{
	/// <summary>
	/// Start scene. It brings up the managers, loads the game data under the title and waits for a
	/// touch. The touch signs in through the platform, logs in to the game server and, once the
	/// player info has arrived, loads the village. An account without a player registers a
	/// nickname first. At the first start the terms are agreed before the touch.
	/// </summary>
	public class InitScene : MonoBehaviour
	{
		/// <summary>PlayerPrefs key, 1 once both terms have been agreed.</summary>
		public const string TermsAgreedKey = "TermsAgreed";

		private readonly AccountController m_accountController = new AccountController();

		private InitSceneUI m_sceneUI = null;
		private CreatePlayerUI m_createPlayerUI = null;

		// Touch is accepted only after loading, and only once.
		private bool m_isReadyToStart = false;
		private bool m_isTouchedToStart = false;

		/// <summary>
		/// Called by the title screen's touch. It is ignored while loading and after the first
		/// touch, so a second tap cannot start a second sign-in.
		/// </summary>
		public void OnTouchToStart()
		{
			if (m_isReadyToStart == false || m_isTouchedToStart)
			{
				return;
			}

			m_isTouchedToStart = true;

			if (m_sceneUI != null && m_sceneUI.InitSceneMainUI != null)
			{
				m_sceneUI.InitSceneMainUI.SetEnableTouch(false);
			}

			DalnoTix.Log("InitScene : touch to start");
			// The platform stores the signed-in account in PlayerInfo before it calls back.
			Singleton<PlatformManager>.Instance.InvokeRequestLogin(OnSuccessPlatformLogin);
		}

		private void OnSuccessPlatformLogin()
		{
			DalnoTix.Log("InitScene : platform login success, id(" + Singleton<PlayerInfo>.Instance.AccountID + ")");
			m_accountController.ReqLogin();
		}

		private void OnReadyToGoVillage()
		{
			if (m_createPlayerUI != null)
			{
				m_createPlayerUI.DestroyUI();
				m_createPlayerUI = null;
			}

			// The player info was just received in full, so the village needs no refresh request.
			Singleton<LoadingManager>.Instance.StartVillageSceneLoadingFrom(SceneName.None);
		}

		private void OnEventNoExistPlayerInfo()
		{
			if (m_createPlayerUI != null)
			{
				m_createPlayerUI.SetFocus();
				return;
			}

			m_createPlayerUI = UIManager.Instance.LoadUI<CreatePlayerUI>();
			if (m_createPlayerUI == null)
			{
				DalnoTix.LogError("failed load ui : CreatePlayerUI", true);
				return;
			}

			m_createPlayerUI.OnActionClickEnterButton += OnClickCreatePlayerEnterButton;
			m_createPlayerUI.OnActionCloseUI += () =>
			{
				m_createPlayerUI = null;
			};
		}

		private void OnClickCreatePlayerEnterButton(string nickname)
		{
			if (m_accountController.ReqRegisterPlayer(nickname) == false && m_createPlayerUI != null)
			{
				m_createPlayerUI.SetFocus();
			}
		}

		/// <summary>
		/// On success the controller asks for the player info itself; a refused nickname goes back
		/// to the input.
		/// </summary>
		private void OnResRegisterPlayer(PkResRegisterPlayer pkResRegisterPlayer)
		{
			if (pkResRegisterPlayer.Result == PacketResultCode.Success)
			{
				return;
			}

			string message = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertNickNameDuplicate);
			UIManager.Instance.OpenSystemDialog(message, () =>
			{
				if (m_createPlayerUI != null)
				{
					m_createPlayerUI.SetFocus();
				}
			});
		}

		private void OnChainEventActions()
		{
			GameRequest request = Singleton<GameRequest>.Instance;
			request.OnResLogin += m_accountController.OnResLogin;
			request.OnResRegisterPlayer += m_accountController.OnResRegisterPlayer;
			request.OnResPlayerInfo += m_accountController.OnResPlayerInfo;

			m_accountController.OnActionReadyToGoVillage += OnReadyToGoVillage;
			m_accountController.OnActionEventNoExistPlayerInfo += OnEventNoExistPlayerInfo;
			m_accountController.OnActionResRegisterPlayer += OnResRegisterPlayer;
		}

		private void OnUnchainEventActions()
		{
			m_accountController.OnActionReadyToGoVillage -= OnReadyToGoVillage;
			m_accountController.OnActionEventNoExistPlayerInfo -= OnEventNoExistPlayerInfo;
			m_accountController.OnActionResRegisterPlayer -= OnResRegisterPlayer;

			if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
			{
				GameRequest request = Singleton<GameRequest>.Instance;
				request.OnResLogin -= m_accountController.OnResLogin;
				request.OnResRegisterPlayer -= m_accountController.OnResRegisterPlayer;
				request.OnResPlayerInfo -= m_accountController.OnResPlayerInfo;
			}
		}

		/// <summary>
		/// Prefab singletons are made from their prefab without blocking the frame; an instance
		/// that already exists, after a restart, is kept.
		/// </summary>
		private IEnumerator MakePrefabSingleton<T>() where T : MonoBehaviour
		{
			bool isDone = false;
			Singleton<T>.MakePrefabInstanceAsync(this, () => isDone = true);

			while (isDone == false)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Read on this frame. Text that does not parse leaves the box empty and is only logged,
		/// so the start goes on; the dialogs then show no system text.
		/// </summary>
		private static void LoadSystemStringData()
		{
			try
			{
				Singleton<SystemStringDataBox>.Instance.LoadSystemStringData();
			}
			catch (Exception e)
			{
				DalnoTix.LogError("failed load system string data : " + e.Message, true);
			}
		}

		/// <summary>
		/// The terms screen closes only once both terms are agreed (its back button quits), so its
		/// closing is the agreement, kept for the later starts.
		/// </summary>
		private IEnumerator WaitForTermsAgreed()
		{
			TermsUI termsUI = UIManager.Instance.LoadUI<TermsUI>();
			if (termsUI == null)
			{
				DalnoTix.LogError("failed load ui : TermsUI", true);
				yield break;
			}

			bool isAgreed = false;
			termsUI.OnActionCloseUI += () => isAgreed = true;
			while (isAgreed == false)
			{
				yield return null;
			}

			PlayerPrefs.SetInt(TermsAgreedKey, 1);
			PlayerPrefs.Save();
		}

		private void InitializeManagers()
		{
			Singleton<TimeScaleManager>.Instance.Initialize();
			Singleton<NetEventErrorHandler>.Instance.Initialize();
			Singleton<Indicator>.Instance.Initialize();
			Singleton<GameOptionInfo>.Instance.Initialize();
			Singleton<LocalizationFontManager>.Instance.Initialize();
			Singleton<TooltipManager>.Instance.Initialize();
			Singleton<PlatformManager>.Instance.Init();
			Singleton<PlayerInfo>.Instance.Initialzie();
		}

		/// <summary>
		/// Order: UI manager, managers, the title with the system strings and the game data behind
		/// its progress bar, then the scenario data, the loading images and the title screen. Touch
		/// is enabled last.
		/// </summary>
		private IEnumerator Start()
		{
			DalnoTix.Log("Start Init Scene");

			// The UI manager stays across scenes; after a restart it has to be made again.
			if (UIManager.Instance == null)
			{
				ResourceLoader.InstantiatePrefab(typeof(UIManager).Name);
			}
			yield return null;

			InitializeManagers();
			OnChainEventActions();
			yield return null;

			LoadingUI loadingUI = UIManager.Instance.LoadingUI;
			loadingUI.EnableUI(LoadingUI.ImageSetType.Title, true, true);

			// System strings come first, so the error dialogs work while the rest loads.
			yield return StartCoroutine(MakePrefabSingleton<SystemStringDataBox>());
			if (Singleton<SystemStringDataBox>.Instance.IsInit == false)
			{
				LoadSystemStringData();
			}

			yield return StartCoroutine(MakePrefabSingleton<GameData>());
			GameData gameData = Singleton<GameData>.Instance;
			if (gameData.InitDone == false)
			{
				StartCoroutine(gameData.Initialize());
				while (gameData.InitDone == false)
				{
					loadingUI.OnUpdateMainPrograss(gameData.InitRate);
					yield return null;
				}
			}
			loadingUI.OnUpdateMainPrograss(1.0f);

			// The nickname checks read the ban word lists.
			yield return StartCoroutine(BanWordFilter.Initialize(this, null));

			Singleton<VillageInfoManager>.Instance.Initialize();
			Singleton<ScenarioManager>.Instance.InitializeAsync();
			yield return StartCoroutine(loadingUI.InitializeLoadingTextures(this));

			loadingUI.DisableUI();

			m_sceneUI = UIManager.Instance.GetSceneUI(SceneName.InitScene) as InitSceneUI;
			if (m_sceneUI != null)
			{
				yield return StartCoroutine(m_sceneUI.SetupScene(this));
			}

			// At the first start the terms come before the title's touch.
			if (PlayerPrefs.GetInt(TermsAgreedKey, 0) == 0)
			{
				yield return StartCoroutine(WaitForTermsAgreed());
			}

			m_isReadyToStart = true;

			if (m_sceneUI != null && m_sceneUI.InitSceneMainUI != null)
			{
				m_sceneUI.InitSceneMainUI.SetEnableTouch(true);
			}
			else
			{
				// Without a title screen there is nothing to touch, so the start goes on at once.
				DalnoTix.LogError("InitScene : no title screen, starting without touch");
				OnTouchToStart();
			}
		}

		private void OnDestroy()
		{
			OnUnchainEventActions();

			if (m_sceneUI != null)
			{
				m_sceneUI.CloseScene();
			}
		}
	}
}
