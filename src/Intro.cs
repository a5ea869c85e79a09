/*
 * Plays the intro movie and then calls the BeginScene found in the scene to continue. The version
 * with sound plays only when neither effects nor music is muted.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores;

public class Intro : MonoBehaviour
{
	public static Intro instance;

	private bool bPlayIntro = false;

	private static string INTRO_CI_FILENAME = "df_ci_landscape.mp4";

	private static string INTRO_CI_NOSOUND_FILENAME = "df_ci_landscape_nosound.mp4";


	void Awake()
	{
		if(instance == null)
			instance = this;
	}

	public void PlayIntro_Movie()
	{
		StartCoroutine(_PlayIntro_Movie());
	}

	IEnumerator _PlayIntro_Movie()
	{
		string filename = INTRO_CI_NOSOUND_FILENAME;
		// If either mute flag is on, the silent file stays selected.
		bool bMute =  Core.Presenter.Get<SoundManager>()._EffectMute || Core.Presenter.Get<SoundManager>()._BGMMute;
		if(!bMute)
		{
			filename = INTRO_CI_FILENAME;
		}
		// Waits for the movie coroutine to finish before signalling completion.
		yield return StartCoroutine(MoviePlayer.Play(filename, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit));
		OnCompleteIntro();
	}

	void Update()
	{

	}

	void IntroUpdate()
	{
		OnCompleteIntro();
		bPlayIntro = false;
	}

	void OnCompleteIntro()
	{
		// Looks up BeginScene at run time and expects one to be present.
		BeginScene bScene = FindObjectOfType(typeof(BeginScene)) as BeginScene;
		bScene.OnComplete_PlayIntro();
	}
}
