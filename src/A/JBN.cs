/*
 * Runs a settings screen: sound and music toggles, a language picker built from JV, game services
 * and Facebook buttons, and three hidden buttons whose tap sequences trigger test actions. LN must
 * run before the screen is enabled, because OnEnable reads settings, userInfo and facebook.
 * OnEnable wires the buttons and subscribes to language and Facebook state changes so the icon and
 * the Facebook button stay current; OnDisable undoes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Prime31;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace A
{
	public sealed class JBN : MonoBehaviour
	{
		public Button AV;
		public Button YV;
		public Button PV;
		public Button EV;
		public Button RV;
		public Button HV;
		public Image QV;
		public NUV OV;
		public NUV SV;
		public Button LV;
		public YAN DV;
		public YAN XV;
		public Button MV;
		public Button KV;
		public Button ZV;
		public GameObject TV;
		public RectTransform WV;
		public LJV UV;
		public List<BVN> JV;

		/// <summary>
		/// Every full code the a/b/c buttons can reach; a partial entry survives only while one of
		/// these starts with it.
		/// </summary>
		private static readonly List<string> DebugCodes = new List<string>
		{
			"abcabca", "abcabcb", "aaaaa", "bbbbb", "ccccc",
		};

		private ALV owner;

		private ELV screenManager;
		private LDV sound;
		private QXV settings;
		private ETV gameServicesLogin;
		private YTV gameServices;
		private SGV userInfo;

		/// <summary>
		/// Letters tapped so far; cleared on a match or once no code can still be completed.
		/// </summary>
		private String debugCode = String.Empty;

		private FacebookLoginHelper facebook;
		private bool initialized;

		[UsedImplicitly]
		private void Awake()
		{
			BuildLanguageList();
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			AddHandlers();

			OV.BV( settings.VV.FV );
			SV.BV( settings.VV.AV );
			XV.PN = String.Concat( "Version: 1.5.2 build 205\nID: "
				, userInfo.GV
			);

			UpdateLanguageIcon();

			YZV.LV += UpdateLanguageIcon;

			// Refreshes once now, then on each Facebook state change.
			GN();
			facebook.OnStateChange += GN;
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			RemoveHandlers();
			YZV.LV -= UpdateLanguageIcon;

			facebook.OnStateChange -= GN;
		}

		/// <summary> Activate handlers. </summary>
		private void AddHandlers()
		{
			AV.onClick.AddListener( OnBackClick );
			YV.onClick.AddListener( OnSoundClick );
			PV.onClick.AddListener( OnMusicClick );
			EV.onClick.AddListener( OnGameServicesClick );
			RV.onClick.AddListener( OnLanguageClick );
			HV.onClick.AddListener( OnLanguageCloseClick );
			LV.onClick.AddListener( OnFacebookClick );
			KV.onClick.AddListener( OnDebugAClick );
			MV.onClick.AddListener( OnDebugBClick );
			ZV.onClick.AddListener( OnDebugCClick );
		}

		/// <summary>
		/// Example: "ab" still starts "abcabca", so it is kept silently; "ba" starts no code, so it
		/// is cleared with a tap sound.
		/// </summary>
		private void AppendDebugCode( Char a )
		{
			debugCode = String.Concat( debugCode, a );
			if ( HMV.AN )
				Debug.Log( String.Concat( "DebugCode: ", debugCode ) );

			// An exact match resets the entry with the NewLap sound before acting; for "abcabcb"
			// the reset happens before the test exception is thrown.
			switch ( debugCode )
			{
				case "abcabca":
					ResetDebugCode();
					FSV.BV();
					break;

				case "abcabcb":
					ResetDebugCode();
					throw new Exception( "Test Exception", new Exception( "Cause Exception" ) );

				case "abcabcc":
					ResetDebugCode();
					Debug.LogError( "Test Error" );
					break;

				case "aaaaa":
					ResetDebugCode();
					GNN.BV<KCV>().XI( 1000 );
					break;

				case "bbbbb":
					ResetDebugCode();
					GNN.BV<KCV>().DI( 1000000 );
					break;

				case "ccccc":
					ResetDebugCode();
					GNN.BV<KCV>().LI();
					break;

				default:
					if ( !DebugCodes.Any( ShouldBeReset ) )
					{
						debugCode = String.Empty;
						GNN.BV<LDV>().MV( SoundType.Tap );
					}

					break;
			}
		}

		private void ResetDebugCode()
		{
			debugCode = String.Empty;
			GNN.BV<LDV>().MV( SoundType.NewLap );
		}

		/// <summary> Deactivate handlers. </summary>
		private void RemoveHandlers()
		{
			AV.onClick.RemoveAllListeners();
			YV.onClick.RemoveAllListeners();
			PV.onClick.RemoveAllListeners();
			EV.onClick.RemoveAllListeners();
			RV.onClick.RemoveAllListeners();
			HV.onClick.RemoveAllListeners();
			LV.onClick.RemoveAllListeners();

			KV.onClick.RemoveAllListeners();
			MV.onClick.RemoveAllListeners();
			ZV.onClick.RemoveAllListeners();
		}

		public void LN( WBN a )
		{
			owner = a;
			if ( initialized )
				return;

			initialized = true;

			screenManager = GNN.BV<ELV>();
			sound = GNN.BV<LDV>();
			settings = GNN.BV<QXV>();
			gameServicesLogin = GNN.BV<ETV>();
			gameServices = GNN.BV<YTV>();
			userInfo = GNN.BV<SGV>();
			facebook = GNN.BV<FacebookLoginHelper>();
		}

		/// <summary>
		/// Flips the stored flag first, then updates the switch and starts or stops sound to match
		/// the new value.
		/// </summary>
		private void ToggleSound()
		{
			settings.VV.PV();
			OV.BV( settings.VV.FV );

			if ( settings.VV.FV )
				sound.JV();
			else
				sound.UV();
		}

		private void ToggleMusic()
		{
			settings.VV.EV();
			SV.BV( settings.VV.AV );

			if ( settings.VV.AV )
				sound.VN();
			else
				sound.BN();
		}

		private void ShowLanguages( Boolean a )
		{
			TV.gameObject.SetActive( a );
		}

		private void BuildLanguageList()
		{
			foreach ( BVN language in JV )
			{
				LJV newLanguage = Instantiate( UV );
				newLanguage.transform.SetParent( WV );
				newLanguage.transform.localScale = Vector3.one;
				newLanguage.AV( language, settings.VV, OnLanguageSelected );
			}

			// Example: preferred height 100, spacing 10, 4 languages → 110 × 6 − 10 = 650, so
			// short lists still get room for six rows.
			Single height = ( UV.GetComponent<LayoutElement>().preferredHeight // element height
					+ WV.GetComponent<VerticalLayoutGroup>().spacing ) // + spacing
					 * Mathf.Max( JV.Count, 6 ) // * elements count but not less than 6
				- WV.GetComponent<VerticalLayoutGroup>().spacing; // - last spacing
			WV.sizeDelta = new Vector2( WV.sizeDelta.x, height );
		}

		private void UpdateLanguageIcon()
		{
			BVN currentLanguage = JV.Find( a => a.I == YZV.KV );
			QV.sprite = currentLanguage.BV;
		}

		/// <summary> Reflect state of facebook connection to UI. </summary>
		public void GN()
		{
			Boolean connected = facebook.CurrentState == FacebookLoginHelper.State.LoggedIn;
			DV.IN( connected ? "facebook.disconnect.button" : "facebook.connect.button" );
			ButtonColor color = connected ? ButtonColor.DMV : ButtonColor.NMV;
			LV.GetComponent<PVN>()
				.RV( color );
		}

		#region Handlers

		private void OnBackClick()
		{
			sound.MV( SoundType.Tap );
			screenManager.CF();
		}

		private void OnSoundClick()
		{
			sound.MV( SoundType.Tap );
			ToggleSound();
		}

		private void OnMusicClick()
		{
			sound.MV( SoundType.Tap );
			ToggleMusic();
		}

		private void OnGameServicesClick()
		{
			sound.MV( SoundType.Tap );
			// When signed in, this opens gameServices.BV; otherwise it starts the login flow.
			if ( PlayGameServices.isSignedIn() )
				gameServices.BV();
			else
				gameServicesLogin.HV();
		}

		private void OnLanguageClick()
		{
			sound.MV( SoundType.Tap );
			ShowLanguages( true );
		}

		private void OnLanguageCloseClick()
		{
			sound.MV( SoundType.Tap );
			ShowLanguages( false );
		}

		private void OnFacebookClick()
		{
			sound.MV( SoundType.Tap );
			// Only these two states act; in any other state the tap only plays its sound.
			if ( facebook.CurrentState == FacebookLoginHelper.State.LoggedIn )
				facebook.SignOut();
			else if ( facebook.CurrentState == FacebookLoginHelper.State.NotLoggedIn )
			{
				DTV.MV( EventCategory.Facebook, "Connect", "Settings" );
				WOV.SV( "Facebook Connect" );
				facebook.SignIn();
			}
		}

		#endregion

		#region Easter egg

		private void OnDebugAClick()
		{
			AppendDebugCode( 'a' );
		}

		private void OnDebugBClick()
		{
			AppendDebugCode( 'b' );
		}

		private void OnDebugCClick()
		{
			AppendDebugCode( 'c' );
		}

		/// <summary>
		/// True when a code starts with the current entry; an empty entry matches every code.
		/// </summary>
		private Boolean ShouldBeReset( String a )
		{
			return a.StartsWith( debugCode );
		}
		#endregion

		/// <summary>
		/// Callback passed to each LJV; closes the picker after a choice.
		/// </summary>
		private void OnLanguageSelected()
		{
			sound.MV( SoundType.Tap );
			ShowLanguages( false );
		}
	}

	[Serializable]
	[Renamable]
	public sealed class BVN
	{
		public LanguageType I;
		public String Z;
		public Sprite BV;
	}
}
