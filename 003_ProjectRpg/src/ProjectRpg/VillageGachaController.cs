/*
 * Coordinates the gacha presentation: camera work, the model viewer, summon effect objects and
 * sounds. LoadVillageGachaModel hides the base effect, starts the model load, and picks the effect
 * and result sound by rank (4 or higher is special). It then plays the process sound, and after 3
 * seconds shows the model and the result sound. The finish and skip events end the camera work,
 * show the model, restore the base effect and destroy the summon effect. Skip also cancels the
 * delay and plays the result sound at once.
 */
using TouchScript.Gestures;
using UnityEngine;

namespace ProjectRpg
{
	public class VillageGachaController : MonoBehaviour
	{
		[SerializeField] private VillageGachaCameraWork m_gachaCameraWork;
		[SerializeField] private VillageGachaCharModelViewer m_charModelViewer;
		[SerializeField] private GameObject m_summonBaseSfx;
		[SerializeField] private GameObject m_summonSfxRoot;
		private GameObject m_gachaSfx;

		private bool m_isSpecialResult;
		private AudioSource m_audioSourceProcess;
		private AudioSource m_audioSourceResult;

		public void SetActiveGachaCameraWork( bool bActive )
		{
			if( bActive ) {
				m_gachaCameraWork.Play();
			}
			else {
				m_gachaCameraWork.ClearGachaCameraWork();
				m_charModelViewer.ClearModelView();

				m_summonBaseSfx.SetActive( true );
				EndGachaSfx();
			}
		}

		public void OnGachaRectDragEvent( Vector2 delta )
		{
			m_charModelViewer.OnGachaRectDragEvent( delta );
		}

		public void OnFinishGachaEvent()
		{
			m_gachaCameraWork.FinishGachaCameraWork();
			m_charModelViewer.SetActiveModelView( true );

			m_summonBaseSfx.SetActive( true );
			EndGachaSfx();
		}

		public void OnSkipGachaEvent()
		{
			// Cancels the pending 3-second reveal so that it cannot run after the skip.
			StopAllCoroutines();
			PlaySoundResult();

			m_gachaCameraWork.SkipGachaCameraWork();
			m_charModelViewer.SetActiveModelView( true );

			m_summonBaseSfx.SetActive( true );
			EndGachaSfx();
		}

		public void LoadVillageGachaModel( GameCharacterInfo characterInfo )
		{
			m_summonBaseSfx.SetActive( false );
			
			if( characterInfo != null ) {
				m_charModelViewer.LoadModel( characterInfo.CharacterData );
			}

			// A null characterInfo counts as a normal result. No model is loaded, but the effect
			// and sounds still play.
			m_isSpecialResult = characterInfo != null && characterInfo.Rank >= 4;
			StartGachaSfx( m_isSpecialResult ? "Sfx_m_Summon_02" : "Sfx_m_Summon_01" );

			PlaySoundProcess();
			StartCoroutine( CoroutineUtil.DelayStart( 3.0f, () =>
			{
				if( characterInfo != null ) {
					m_charModelViewer.SetActiveModelView( true );
				}
				PlaySoundResult();
			} ) );
		}

		private void StartGachaSfx( string sfxName )
		{
			m_gachaSfx = SfxFactory.LoadSfxToParent( sfxName, m_summonSfxRoot.transform );
		}

		private void EndGachaSfx()
		{
			if( m_gachaSfx != null ) {
				SfxFactory.DestroySfx( m_gachaSfx );
				m_gachaSfx = null;
			}
		}

		private void PlaySoundProcess()
		{
			m_audioSourceProcess = SoundManager.PlaySFX( "SE_Gacha_Summon" );
			// Cleared so that the next PlaySoundResult starts a result sound.
			m_audioSourceResult = null;
		}

		/// <summary>
		/// Stops the process sound. It starts a result sound only if none has been started since
		/// the last PlaySoundProcess, so calling it from both the delay and a skip plays just one.
		/// </summary>
		private void PlaySoundResult()
		{
			SoundManager.StopSFXObject( m_audioSourceProcess );
			m_audioSourceProcess = null;

			if( m_audioSourceResult == null ) {
				m_audioSourceResult = SoundManager.PlaySFX( m_isSpecialResult ? "SE_Gacha_Result_Great" : "SE_Gacha_Result_Normal" );
			}
		}
	}
}
