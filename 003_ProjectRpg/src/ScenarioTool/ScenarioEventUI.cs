/*
 * Edits one scenario event through dropdowns, a speech field and three toggles. Each change is
 * written into the bound ScenarioEventDatainTool and raised as an event so listeners can redraw a
 * preview. Awake fills the name, position and effect dropdowns once. The image dropdown is
 * refilled each time a name is chosen, from the images listed for that name. SetData pushes the
 * stored values back into the controls in a fixed order through the same change handlers. SetIndex
 * must follow SetData because it writes the Id into Data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ScenarioTool
{
	public class ScenarioEventUI : BaseItemUI
	{
		public event Action<string, ScenearioPosType> OnActionSelectNpcImage;
		public event Action<string, ScenearioPosType> OnActionSelectNpcName;
		public event Action<string> OnActionSetNpcSpeach;
		public event Action<bool> OnActionSetIsDesc;
        public event Action<bool> OnActionSetIsAlphaOnEnd;
        public event Action<bool> OnActionSetIsBoss;


        [SerializeField] private Dropdown	m_nameDropdown;
		[SerializeField] private Dropdown	m_namePosDropdown;		
		[SerializeField] private Dropdown	m_dropImageDropdown;		
		[SerializeField] private Dropdown	m_charPosDropdown;
		[SerializeField] private Dropdown	m_effectDropDown;
		[SerializeField] private InputField	m_speachInputField;
        [SerializeField] private Toggle     m_descToggle;
		[SerializeField] private Toggle     m_endAlphaToggle;
                                                        
        [SerializeField] private Toggle     m_bossToggle;

        /// <summary>
        /// True only while SetData selects the stored name, so the image list is rebuilt without
        /// forcing its first entry over the stored image.
        /// </summary>
        private bool m_isSetData = false;

		public ScenarioEventDatainTool Data;


		public void SetData( ScenarioEventDatainTool data )
		{
			Data = data;


			// The dropdowns go first so their handlers raise the name and image events. The speech
			// step then raises its own event and rewrites Data.SetSpeach.
			SetDropValueByData();
			SetNpcSpeach( data.Speach.ToString() );

			//bool 값 input
			m_descToggle.isOn = Data.IsDesc;
			m_endAlphaToggle.isOn = Data.IsAlphaEventOnEnd;
            m_bossToggle.isOn = data.IsBoss;
        }

		public override void SetIndex( int index )
		{
			base.SetIndex( index );

			// Data must already be set. The visible index also becomes the event's stored Id:
			// index 3 shows "#3" and sets Id 3.
			m_title.text = string.Format( "#{0}", index );
			Data.Id = index;
		}




		private void	InitEventUI()
		{
			m_isSetData = false;

			// The image dropdown starts empty; SetNpcImageDropDownbyNpcName fills it once a name
			// is picked.
			InitDropList(m_nameDropdown,  Singleton<DataManager>.Instance.GetNpcNames(), OnNameDropValueChanged );
			InitDropList(m_namePosDropdown,  Enum.GetNames(typeof(ScenearioPosType)), OnNamePosDropValueChanged );
			InitDropList(m_dropImageDropdown, null, OnImageDropValueChanged );
			InitDropList(m_charPosDropdown,  Enum.GetNames(typeof(ScenearioPosType)), OnImagePosDropValueChanged );
			InitDropList(m_effectDropDown,  Enum.GetNames(typeof(NpcEffect)), OnEffectDropValueChanged );

		}

		/// <summary>
		/// Replaces the options and adds the listener. Every entry is cast to string, so names must
		/// hold strings.
		/// </summary>
		private void	InitDropList( Dropdown dropdown, IEnumerable names, UnityEngine.Events.UnityAction<int> Action )
		{
			dropdown.options.Clear();

			if( names!=null )
			{
				foreach(var item in names )
				{
					var data = new Dropdown.OptionData((string)item);
					dropdown.options.Add(data);
				}
			}
			
			dropdown.onValueChanged.AddListener( Action );
		}

		/// <summary>
		/// The name must be selected first, because its handler builds the image options that the
		/// image lookup two lines later searches. The flag is set only around that step.
		/// </summary>
		private void	SetDropValueByData()
		{
			//이미지 설정 패스~!
			m_isSetData = true;
			SetDropValue( m_nameDropdown, Data.NpcName.ToString() );
			m_isSetData = false;
			SetDropValue( m_namePosDropdown, Data.NamePosType.ToString() );
			SetDropValue( m_dropImageDropdown, Data.NpcImage );
			SetDropValue( m_charPosDropdown, Data.NpcPosType.ToString() );
			SetDropValue( m_effectDropDown, Data.NpcEffect.ToString() );
		}

		/// <summary>
		/// Selects the first option whose text equals value exactly. With no options it returns
		/// right after the -1 reset, and with no match the value stays as that reset left it.
		/// </summary>
		private void	SetDropValue( Dropdown dropdown, string value )
		{
			dropdown.value = -1;

			if( dropdown.options.Count==0 )
				return;

			for( int idx=0;idx<dropdown.options.Count;++idx )
			{
				var option = dropdown.options[idx];
				if( option.text == value )
				{
					dropdown.value = idx;
					break;
				}
			}
		}

		private void	SetNpcImage()
		{
			// Both preview events are skipped while no NPC name is set, so an event without a
			// speaker sends nothing to the preview.
			if( OnActionSelectNpcImage != null && string.IsNullOrEmpty(Data.NpcName.ToString())==false )
			{
				OnActionSelectNpcImage( Data.NpcImage, Data.NpcPosType );
			}
		}

		private void	SetNpcName()
		{
			if( OnActionSelectNpcName != null && string.IsNullOrEmpty(Data.NpcName.ToString())==false )
			{
				OnActionSelectNpcName( Data.NpcName.ToString(), Data.NamePosType );
			}
		}

		private void	SetNpcImageDropDownbyNpcName( string npcName )
		{
			List<string> names = new List<string>();

			Singleton<DataManager>.Instance.GetNpcImageResourceNames( npcName, ref names );

			m_dropImageDropdown.options.Clear();

			foreach(var item in names )
			{
				var data = new Dropdown.OptionData(item);
				m_dropImageDropdown.options.Add(data);
			}

			// While stored data is loading, the selection is left for SetDropValueByData to set
			// from Data.NpcImage.
			if( m_isSetData==true )
				return;

			// Otherwise the first image is selected, and its change handler stores it in Data and
			// updates the preview.
			m_dropImageDropdown.value = -1;
			m_dropImageDropdown.value = 0;
		}

		/// <summary>
		/// Used when loading. It fills the field and, unlike OnEndEditInputField, turns null into
		/// an empty string first.
		/// </summary>
		private void	SetNpcSpeach( string speach )
		{
			if( speach == null )
				speach = string.Empty;

			m_speachInputField.text = speach;
			if( OnActionSetNpcSpeach != null )
				OnActionSetNpcSpeach( speach );
			Data.SetSpeach = speach;
		}

		/// <summary>
		/// Hooked to the input field's end-edit. The text goes to listeners before it is stored in
		/// Data.
		/// </summary>
		public void		OnEndEditInputField( string speach )
		{
			if( OnActionSetNpcSpeach != null )
				OnActionSetNpcSpeach( speach );

			Data.SetSpeach = speach;
		}

		public void		OnIsDesc( bool isOn )
		{
			if( OnActionSetIsDesc != null )
				OnActionSetIsDesc( isOn );

			Data.IsDesc = isOn;
		}

        public void OnIsAlphaEventOnEnd(bool isOn)
        {
            if (OnActionSetIsAlphaOnEnd != null)
                OnActionSetIsAlphaOnEnd(isOn);

            Data.IsAlphaEventOnEnd = isOn;
        }

        public void OnIsBoss(bool isOn)
        {
            if (OnActionSetIsBoss != null)
                OnActionSetIsBoss(isOn);

            Data.IsBoss = isOn;
        }

		/// <summary>
		/// Picking a name rebuilds the image list for that name, which also picks its first image.
		/// It then sends the name and its position to listeners.
		/// </summary>
		private void	OnNameDropValueChanged( int index )
		{
			var option = m_nameDropdown.options[index];

			Data.SetNpcName = option.text;
			SetNpcImageDropDownbyNpcName( Data.NpcName.ToString() );
			SetNpcName();
		}

		private void	OnNamePosDropValueChanged( int index )
		{
			var option = m_namePosDropdown.options[index];
			// The options come from Enum.GetNames, so the text always parses back to a
			// ScenearioPosType.
			Data.NamePosType = (ScenearioPosType)Enum.Parse( typeof(ScenearioPosType), option.text );

			SetNpcName();
		}

		private void	OnImageDropValueChanged( int index )
		{
			var option = m_dropImageDropdown.options[index];
			Data.NpcImage = option.text;

			SetNpcImage();
		}

		private void	OnImagePosDropValueChanged( int index )
		{
			var option = m_charPosDropdown.options[index];
			Data.NpcPosType = (ScenearioPosType)Enum.Parse( typeof(ScenearioPosType), option.text );

			SetNpcImage();
		}

		private void	OnEffectDropValueChanged( int index )
		{
			var option = m_effectDropDown.options[index];
			// The effect is only stored; no event carries it to the preview.
			Data.NpcEffect = (NpcEffect)Enum.Parse( typeof(NpcEffect), option.text );
		}

        /// <summary>
        /// The options are built here, so SetData called before Awake finds empty dropdowns and
        /// selects nothing.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

			InitEventUI();
		}

	}
}
