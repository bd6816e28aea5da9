/*
 * Central audio player shared by menus and gameplay. Awake loads the music and effects volumes
 * from PlayerPrefs, defaulting to 0.4 and 0.8. Each play method applies the current value to its
 * AudioSource just before playing, so a change affects later plays. musicValueChanged also updates
 * the music sources right away, choosing the sources by scene name, while soundValueChanged only
 * stores its value. The tool methods take a bool: true starts the sound if it is not already
 * playing, and false stops it.
 */
using UnityEngine;

public class soundManagerGamePlay : MonoBehaviour {

	/// <summary>
	/// Stored as passed from the sliders and written directly to AudioSource.volume.
	/// </summary>
	public float musicValue;
	public float soundValue;


	public AudioSource MainMenuMusic;
	public AudioSource SelectionScreenMusic;
	public AudioSource gp;
	public AudioSource buttonClicked;
	public AudioSource levelComplete;
	public AudioSource levelFail;
	public AudioSource dialogueSound;
	public AudioSource engineTool;
	public AudioSource wheelTool;
	public AudioSource lightTool;
	public AudioSource paintingTool;
	public AudioSource dentingTool;
	public AudioSource stickeringTool;
	public AudioSource showring;
	public AudioSource brushTool;
	public AudioSource windScreenTool;
	
	void Awake()
	{
		musicValue = PlayerPrefs.GetFloat (MyPlayerPrefs.musicValue, 0.4f);
		soundValue = PlayerPrefs.GetFloat (MyPlayerPrefs.fxValue, 0.8f);
	}
	public void musicValueChanged(float val)
	{
		musicValue = val;
		PlayerPrefs.SetFloat(MyPlayerPrefs.musicValue, musicValue);
		// In the GamePlay scene only gp is adjusted; in any other scene both menu tracks are,
		// whether or not they are playing.
		if (Application.loadedLevelName.Equals ("GamePlay")) {
			gp.volume = musicValue;
		} else {
			MainMenuMusic.volume = musicValue;
			SelectionScreenMusic.volume = musicValue;
		}
	}
	public void soundValueChanged(float val)
	{
		soundValue = val;
		PlayerPrefs.SetFloat(MyPlayerPrefs.fxValue, soundValue);
	}
	public void PlayMainMenuMusic()
	{
		MainMenuMusic.volume = musicValue;
		MainMenuMusic.Play();
	}
	public void PlaySelectionScreenMusic()
	{
		SelectionScreenMusic.volume = musicValue;
		SelectionScreenMusic.Play();
	}
	public void StopMainMenuMusic()
	{
		MainMenuMusic.Stop();
	}
	public void StopSelectionScreenMusic()
	{
		SelectionScreenMusic.Stop();
	}
	/// <summary>
	/// false pauses gp instead of stopping it.
	/// </summary>
	public void playGp(bool check)
	{
		if (check)
		{
			gp.volume = musicValue;
			gp.Play ();
		}
		else
		{
			gp.Pause();
		}
	}

	public void dialogueBoxSound()
	{
		dialogueSound.volume = soundValue;
		dialogueSound.Play ();
	}

	public void playButtonClickedSound()
	{
		buttonClicked.volume = soundValue;
		buttonClicked.Play ();
	}

	public void playLevelComplete()
	{
		levelComplete.volume = soundValue;
		levelComplete.Play ();
	}

	public void playLevelFail()
	{
		levelFail.volume = soundValue;
		levelFail.Play ();
	}
	
	/// <summary>
	/// The isPlaying check keeps repeated true calls from restarting the clip; volume is refreshed
	/// only when playback starts.
	/// </summary>
	public void playEngineToolSound(bool check)
	{
		if(check)
		{
			if (!engineTool.isPlaying) {
				engineTool.volume = soundValue;
				engineTool.Play ();			
			}
		}
		else
		{
			engineTool.Stop();
		}
	}
	
	public void playWheelToolSound(bool check)
	{
		if(check)
		{
			if (!wheelTool.isPlaying) {
				wheelTool.volume = soundValue;
				wheelTool.Play ();		
			}
		}
		else
		{
			wheelTool.Stop();
		}
	}
	public void playLightToolSound(bool check)
	{
		if(check)
		{
			if (!lightTool.isPlaying) {
				lightTool.volume = soundValue;
				lightTool.Play();			
			}
		}
		else
		{
			lightTool.Stop();
		}
	}	

	public void playPaintingToolSound(bool check)
	{
		if(check)
		{
			if (!paintingTool.isPlaying) {
				paintingTool.volume = soundValue;
				paintingTool.Play();			
			}
		}
		else
		{
			paintingTool.Stop();
		}
	}	
	public void playDentingToolSound(bool check)
	{
		if(check)
		{
			if (!dentingTool.isPlaying) {
				dentingTool.volume = soundValue;
				dentingTool.Play();			
			}
		}
		else
		{
			dentingTool.Stop();
		}
	}
	public void playStickeringToolSound(bool check)
	{
		if(check)
		{
			if (!stickeringTool.isPlaying) {
				stickeringTool.volume = soundValue;
				stickeringTool.Play();			
			}
		}
		else
		{
			stickeringTool.Stop();
		}
	}	
	public void playShoweringToolSound(bool check)
	{
		if(check)
		{
			if (!showring.isPlaying) {
				showring.volume = soundValue;
				showring.Play();			
			}
		}
		else
		{
			showring.Stop();
		}
	}	
	public void playBrushingSound(bool check)
	{
		if(check)
		{
			if (!brushTool.isPlaying) {
				brushTool.volume = soundValue;
				brushTool.Play ();		
			}
		}
		else
		{
			brushTool.Stop();
		}
	}
	/// <summary>
	/// Like the other tool methods, a volume change made while this sound plays takes effect only
	/// on its next start.
	/// </summary>
	public void playWindScreenToolSound(bool check)
	{
		if(check)
		{
			if (!windScreenTool.isPlaying) {
				windScreenTool.volume = soundValue;
				windScreenTool.Play ();		
			}
		}
		else
		{
			windScreenTool.Stop();
		}
	}
}
