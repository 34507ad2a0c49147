/*
 * Plays every DOTweenAnimation component on this object and starts a Timer for Duration seconds.
 * When the timer finishes, the stored handler is called with this effect. Update drives the Timer
 * with Time.deltaTime, which follows Unity's time scale. Closing drops the handler and cancels a
 * running timer, so no timeout arrives after close.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace ProjectRpg
{
	public class EquipmentStrengthenTextEffect : BaseUI
	{
		[SerializeField] private float	Duration;

		private Action<EquipmentStrengthenTextEffect>	OnActionTimeout;
		private Timer	m_timer					= new Timer();

		//--------------------------------------------------------------------------
		public void Play(Action<EquipmentStrengthenTextEffect> onTimeout)
		{
			this.OnActionTimeout				= onTimeout;

			// The finish delegate is set right after Start, before any Update can advance the
			// timer.
			m_timer.Start(this.Duration);
			m_timer.SetFinishDelegate(OnEventTimeout);

			DOTweenAnimation[] animations		= GetComponents<DOTweenAnimation>();

			foreach(var animation in animations)
			{
				animation.DOPlay();
			}
		}

		//--------------------------------------------------------------------------
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			this.OnActionTimeout				= null;

			if(m_timer.IsStart == true)
				m_timer.Cancel();
		}

		//--------------------------------------------------------------------------
		private void OnEventTimeout()
		{
			if(this.OnActionTimeout != null)
				this.OnActionTimeout(this);
		}

		//--------------------------------------------------------------------------
		private void Update()
		{
			m_timer.Update(Time.deltaTime);
		}
        
	}
}
