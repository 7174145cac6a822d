/*
 * Loading screen panel that cycles a dotted Loading label each few frames. It waits for
 * localization settings to load, then starts a coroutine that loads the Main scene.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderPanel : BasePanel
{
    private const string FIRST_TIME_IN_GAME_KEY = "FirstTimeInGame";
    private const int FIRST_TIME_IN_GAME = 0;
    private const int NOT_FIRST_TIME_IN_GAME = 1;

    [SerializeField] private TextMeshProUGUI infoLabel;

    private int ticks;
    private int index;

    private const int TICKS_TO_UPDATE = 10;
    private readonly string[] strings = { "Loading", "Loading.", "Loading..", "Loading..." };

    protected override void Awake()
    {
        base.Awake();
        infoLabel.text = string.Empty;
        blockInputClose = true;
        this.infoLabel.text = strings[0];
    }

    private void Start()
    {
        // The scene load starts only from this callback, so it never begins before localization
        // data is loaded.
        LocalizationProvider.LoadFromLocalSettings(this.StartGame);
    }

    private void StartGame()
    {
        StartCoroutine(LoadNextScene());
    }

    private IEnumerator LoadNextScene()
    {
        int firstTimeInGame = PlayerPrefs.GetInt(FIRST_TIME_IN_GAME_KEY, FIRST_TIME_IN_GAME);
        firstTimeInGame = NOT_FIRST_TIME_IN_GAME;
        if (firstTimeInGame == FIRST_TIME_IN_GAME)
        {
            PlayerPrefs.SetInt(FIRST_TIME_IN_GAME_KEY, NOT_FIRST_TIME_IN_GAME);
            PlayerPrefs.Save();
            Close();
            ScreenController.Instance.Show<IntroductionPanel>(true);
        }
        else
        {
            // LoadSceneMode.Single unloads the currently loaded scenes once Main has loaded.
            yield return SceneLoader.LoadSceneAsync("Main", LoadSceneMode.Single);
            Logger.Log(LogMode.Normal, LoggerLogType.Loading, "main scene loaded");
        }
    }

    private void Update()
    {
        // ticks must exceed 10, so the label advances every 11th frame. index modulo 4 cycles
        // Loading, Loading., Loading.. and Loading... and then wraps.
        ticks++;
        if (ticks > TICKS_TO_UPDATE)
        {
            ticks = 0;
            index++;
            this.infoLabel.text = this.strings[index % this.strings.Length];
        }
    }
}
