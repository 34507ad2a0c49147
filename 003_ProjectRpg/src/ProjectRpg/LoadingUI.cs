/*
 * Loading screen with a background image, two progress bars and a tip text. Before random images
 * can be shown, InitializeLoadingTextures must run as a coroutine to load LoadingImage00,
 * LoadingImage01 and so on, stopping at the first name that fails to load. EnableUI chooses the
 * image set and sets up both bars and the tip. Later progress and text updates go to the bars,
 * which ignore progress while hidden. Asking for the Loading set with no textures loaded reports
 * an error and falls back to the Title set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class LoadingUI : BaseUI
    {
		public enum ImageSetType
		{
			Title,
			Loading
		}

		/// <summary>
		/// One progress bar: a slider plus an optional percent label, with visibility flags set by
		/// SetShow.
		/// </summary>
		[System.Serializable]
		class LoadingBar
		{
			public bool IsShowPercentText;		// 프로그래스의 텍스트 표시 여부
			public bool IsShowPrograss;			// 프로그래스 출력 여부
			[SerializeField] public Text PercentText;
			public float Rate;					// 프로그래스 현재 수치( 0.0f ~ 1.0f )
			[SerializeField] public Slider Slider;

			public void SetShow(bool isShowMainPrograss, bool isShowMainPercent)
			{
				IsShowPrograss = isShowMainPrograss;
				IsShowPercentText = isShowMainPercent;
				if (!IsShowPercentText)
					PercentText.text = string.Empty;
				Slider.gameObject.SetActive(IsShowPrograss);

				if (IsShowPrograss)
					OnUpdatePrograss(0.0f);
			}

			public void OnUpdatePrograss(float rate)
			{
				// Updates are dropped while the bar is hidden, so a hidden bar keeps its last
				// value.
				if (!IsShowPrograss)
					return;

				rate = Mathf.Clamp01(rate);

				Slider.value = rate;

				if (IsShowPercentText)
				{
					// The rate is clamped to 0..1 first, so 0.456 shows as 46%.
					int showPercentValue = Mathf.RoundToInt(rate * 100.0f);
					PercentText.text = string.Format("{0}%", showPercentValue);
				}

			}
		}

        [SerializeField] private RawImage   m_loadingImage; // title or 랜덤 이미지
        [SerializeField] private LoadingBar m_mainLoadingBar;
        [SerializeField] private LoadingBar m_subLoadingBar;
        
        [SerializeField] private Text m_gameTipMesssageText;

        private readonly List<Texture>  m_loadingTextures = new List<Texture>();

        /// <summary>
        /// UI 활성화
        /// </summary>
        /// <param name="imageSetType">출력할 이미지 종류(타이틀 / 로딩이미지)</param>
        /// <param name="isShowMainPrograss">로딩바 표시 여부</param>
        /// <param name="isShowMainPercent">로딩바 퍼센트 표시 여부</param>
        /// <param name="isShowSubPrograss">로딩바2 표시 여부</param>
        /// <param name="isShowSubPercent">로딩바2 퍼센트 표시 여부</param>
        public void EnableUI(ImageSetType imageSetType, bool isShowMainPrograss = true, bool isShowMainPercent = false, bool isShowSubPrograss = false, bool isShowSubPercent = false, bool isShowTip = false)
        {
        	SetActive(true);

            m_mainLoadingBar.SetShow(isShowMainPrograss, isShowMainPercent);
            m_subLoadingBar.SetShow(isShowSubPrograss, isShowSubPercent);

			// Before falling back to Title, the missing textures are reported both to the error
			// reporter and to the log.
			if (imageSetType == ImageSetType.Loading && m_loadingTextures.Count == 0)
			{
				string errorMessage = string.Format("Error LoadingUI EnableUI({0}), but, loading texture is empty.", imageSetType);

				ErrorReportManager.Instance().SendSecureLog(errorMessage, string.Empty);
				DalnoTix.LogError(errorMessage, true);
				imageSetType = ImageSetType.Title;
			}

			switch (imageSetType)
			{
			case ImageSetType.Title:
				m_loadingImage.texture = null;
				// The Title set shows no texture and a fully transparent image.
				m_loadingImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
				break;
			case ImageSetType.Loading:
				// The int overload of Random.Range excludes its maximum, so any index from 0 to
				// Count-1 can be chosen.
				m_loadingImage.texture =  m_loadingTextures[Random.Range(0, m_loadingTextures.Count)];
				m_loadingImage.color = Color.white;
				break;
			}

			ShowGameTipMessage(isShowTip);
        }

        public void DisableUI()
        {
            SetActive(false);
			m_loadingImage.texture = null;
        }

		public IEnumerator InitializeLoadingTextures(MonoBehaviour ownMonoBehaviour)
        {
            m_loadingTextures.Clear();
            while (true)
            {
                // Names are numbered with two digits from the current count: LoadingImage00, then
                // LoadingImage01, and so on. The loop ends at the first name that loads as null,
                // so any gap in the numbering ends loading there.
                string assetName = string.Format("LoadingImage{0:D2}", m_loadingTextures.Count);

                bool isDone = false;
                Texture loadingImage = null;

                // The load runs on the given MonoBehaviour's coroutine, and this coroutine checks
                // isDone every frame until the callback has run.
                ownMonoBehaviour.StartCoroutine(ResourceLoader.LoadAssetAsync<Texture>(assetName, image =>
				{
					loadingImage = image;
					isDone = true;
                }));

                while (!isDone)
                {
                    yield return null;
                }

                if (loadingImage == null)
                {
                    break;
				}

                m_loadingTextures.Add(loadingImage);
            }

			// An empty list is only logged here; EnableUI later falls back to the Title set.
			if (m_loadingTextures.Count == 0)
			{
				DalnoTix.LogError("LoadingImages 가 어셋번들에 없습니다.", true);
			}
        }
        

        public void OnUpdateMainPrograss(float rate)
        {
            m_mainLoadingBar.OnUpdatePrograss(rate);
        }

        public void OnUpdateSubPrograss(float rate)
        {
            // 음수면 로딩바 표시하지 않음 ( subLoading끄지 못하는경우 밀지않고 시간만 체크 댐 )
            if (rate <  0.0f)
                return;

            m_subLoadingBar.OnUpdatePrograss(rate);
        }

        public void OnUpdateMainPrograssText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // The text is written even when the bar's percent display is off; when percent display
            // is on, the next progress update overwrites it.
            m_mainLoadingBar.PercentText.text = text;
        }

        public void OnUpdateSubPrograssText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            m_subLoadingBar.PercentText.text = text;
        }

        public void ShowGameTipMessage(bool isShow)
        {
            if (!isShow)
            {
                m_gameTipMesssageText.text = string.Empty;
                return;
            }

            // While the application is quitting, the tip text is left unchanged.
            if (GameData.IsApplicationIsQuitting)
            {
                return;
            }

            string message = GameData.Instance.GetRandomGameTipMessage();
            if (string.IsNullOrEmpty(message))
            {
                m_gameTipMesssageText.text = string.Empty;
                return;
            }

            m_gameTipMesssageText.text = message;
        }
    }

}
