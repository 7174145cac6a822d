/*
 * Plays the intro video and then loads the Main scene when the video reaches its end or on the
 * first touch or key press; with no video player it loads at once. skipVideo lets input start the
 * load only once. Awake sets blockInputClose on the base panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class IntroductionPanel : BasePanel
{
    [SerializeField]
    private VideoPlayer videoPlayer;

    private bool skipVideo = true;

    protected override void Awake()
    {
        base.Awake();

        blockInputClose = true;
    }

    private void Start()
    {
        skipVideo = true;

        if (videoPlayer != null)
        {
            videoPlayer.loopPointReached += OnVideoEnd;
            videoPlayer.Play();
        }
        else
        {
            StartCoroutine(LoadNextScene());
        }
    }

    private void OnVideoEnd(VideoPlayer source)
    {
        StartCoroutine(LoadNextScene());
    }

    private void Update()
    {
        if (skipVideo && (Input.touchCount > 0 || Input.anyKey))
        {
            skipVideo = false;
            StartCoroutine(LoadNextScene());
        }
    }

    IEnumerator LoadNextScene()
    {
        if (videoPlayer != null)
        {
            // The video is paused before the Main scene is loaded in single mode, which replaces
            // the current scene.
            videoPlayer.Pause();
        }

        yield return SceneLoader.LoadSceneAsync("Main",LoadSceneMode.Single);
        Logger.Log(LogMode.Normal, LoggerLogType.Loading, "main scene loaded");
    }

}
