/*
 * Checks whether the app must be updated and, once it must, shows a blocking update popup.
 * CheckAppVersion asks SettingsProvider for the version state and stores the answer. Unless the
 * call comes from the timer, it also restarts a coroutine that repeats the check every 300 real
 * seconds. A positive answer triggers ForceUpdate, which is skipped in the game and tutorial
 * scenes. In that case the stored flag is replayed by CheckLastState when the Main scene becomes
 * active. Once activateForceUpdate is set, every later check stops early.
 */
using PlayFab;
using Scripts.Core.Types;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scripts.Services.ForceUpdate
{
    public class ForceUpdateService : SingletonMonoBehaviour<ForceUpdateService>
    {
        private const string MAIN_SCENE_NAME = "Main";
        private const float FORCE_UPDATE_CHECK_TIME_IN_SECONDS = 300f;

        /// <summary>
        /// Holds the last answer from the online check, so a required update deferred by a gameplay
        /// scene can still be applied later.
        /// </summary>
        private bool needLoadNewAppLastState;
        private Coroutine forceUpdateCoroutine;

        /// <summary>
        /// Set when ForceUpdate runs and never reset here, so it stops all later checks and any
        /// second popup.
        /// </summary>
        private bool activateForceUpdate;

        private void Awake()
        {
            needLoadNewAppLastState = false;
            activateForceUpdate = false;
            // Subscribed here and removed in OnDestroy, so scene changes stop reaching this
            // instance once it is destroyed.
            SceneManager.activeSceneChanged += OnSceneChanged;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            SceneManager.activeSceneChanged -= OnSceneChanged;
        }

        private void OnSceneChanged(Scene prevScene, Scene newScene)
        {
            if (newScene.name == MAIN_SCENE_NAME)
            {
                CheckLastState();
            }
        }

        /// <summary>
        /// The callback only ever receives false, and only when no forced update follows. The timer
        /// passes delayedCheck true so that it does not restart its own coroutine.
        /// </summary>
        public void CheckAppVersion(Callbacks.BoolCallback onNeedLoadNewAppCallback = null, bool delayedCheck = false)
        {
            if (CheckLastState())
            {
                SettingsProvider.Instance.CheckAppVersion(needLoadNewApp =>
                {
                    needLoadNewAppLastState = needLoadNewApp;
                    if (!delayedCheck)
                    {
                        RestartRuntimeCheck();
                    }

                    // If an update is needed while a gameplay scene is active, the callback still
                    // gets false and the stored flag waits for CheckLastState.
                    if (CheckValidScene() && needLoadNewApp)
                    {
                        ForceUpdate();
                    }
                    else
                    {
                        onNeedLoadNewAppCallback?.Invoke(false);
                    }
                });
            }
        }

        /// <summary>
        /// Returns true when a new check may run. Returns false if the update is already active, or
        /// if a stored need exists, in which case ForceUpdate is attempted now.
        /// </summary>
        public bool CheckLastState()
        {
            if (activateForceUpdate)
            {
                return false;
            }

            if (needLoadNewAppLastState)
            {
                ForceUpdate();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same decision from offline data. The continue callback runs only when no update is
        /// needed, and no timer is started.
        /// </summary>
        public void CheckAppVersionOffline(Callbacks.EmptyCallback onContinueCallback)
        {
            SettingsProvider.Instance.CheckAppVersionOffline(needAppUpdate =>
            {
                if (needAppUpdate)
                {
                    ForceUpdate();
                }
                else
                {
                    onContinueCallback?.Invoke();
                }
            });
        }

        private bool CheckValidScene()
        {
            string sceneName = SceneManager.GetActiveScene().name;
            return !(sceneName.Equals("GameScene") || sceneName.Equals("TutorialGameScene"));
        }

        private void ForceUpdate()
        {
            // The flag is set before the other steps, so re-entry during this block does nothing.
            if (!activateForceUpdate && CheckValidScene())
            {
                activateForceUpdate = true;
                StopForceUpdateCheck();
                // Stored PlayFab client credentials are cleared and every screen is closed before
                // the update popup is shown.
                PlayFabClientAPI.ForgetClientCredentials();
                ScreenController.Instance.CloseAll();

                var soundsPlayer = SoundsPlayer.Instance;
                if (soundsPlayer != null)
                {
                    soundsPlayer.ForceDisableVolume();
                }

                MainController.ShowAppUpdatePopup();
            }
        }

        private void RestartRuntimeCheck()
        {
            StopForceUpdateCheck();
            forceUpdateCoroutine = StartCoroutine(TimeCheck());
        }

        private void StopForceUpdateCheck()
        {
            if (forceUpdateCoroutine != null)
            {
                StopCoroutine(forceUpdateCoroutine);
                forceUpdateCoroutine = null;
            }
        }

        /// <summary>
        /// WaitForSecondsRealtime ignores time scale, so the 300 second interval holds even if the
        /// game is slowed or paused.
        /// </summary>
        private System.Collections.IEnumerator TimeCheck()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(FORCE_UPDATE_CHECK_TIME_IN_SECONDS);
                CheckAppVersion(null, true);
            }
        }
    }
}
