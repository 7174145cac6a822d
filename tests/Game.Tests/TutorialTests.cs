/*
 * Plays the game's tutorials end to end, each World.Run being a fresh program start over a data
 * folder that later runs in the same test reuse. Progress is read from PlayerPrefs keys such as
 * "@@tutorial", which holds the number of the last main step saved. It is also read from
 * TutorialManager.Step and from the panel on top of ScreenController. Play drives frames and
 * answers whatever the overlay or a popup asks for, so each scenario only sets up conditions and
 * waits on an end state. Event handlers attached inside a run live only in that run's fresh
 * statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.Tutorial;
using Scripts.UI.Panels.EsportReward;
using Scripts.UI.Panels.Jobs;
using TMPro;
using UnityEngine;
using Xunit;
using static Host.Scenes;

namespace Game.Tests
{
    /// <summary>
    /// The main tutorial (its scripted battle included) and the side tutorials, played as a player
    /// does: each frame the player taps what the tutorial overlay offers (its button, the target it
    /// points at), swipes the way it draws, or answers the real panel the step waits on.
    /// </summary>
    public class TutorialTests
    {
        /// <summary>
        /// The six main steps, so a later start can check that none of them is current.
        /// </summary>
        private static readonly Type[] MainSteps = { typeof(TutorialStep1), typeof(TutorialStep2), typeof(TutorialStep3), typeof(TutorialStep4), typeof(TutorialStep5), typeof(TutorialStep6) };

        private static PlayerDataModel Data => Singleton<PlayerData>.Instance.DataModel;

        [Fact]
        public void ANewPlayerIsLedThroughTheMainTutorialAndItsBattleOnlyOnce()
        {
            // The first two runs share this folder, so the second start sees what the first one
            // saved; the revive scenario gets its own fresh folder.
            string folder = World.NewDataFolder();
            World.Run(MainTutorial, folder);
            World.Run(NoMainTutorialOnTheNextStart, folder);
            string resumed = World.NewDataFolder();
            World.Run(ToTheReviveLesson, resumed);
            World.Run(TheReviveLessonResumedWithTheCharacterAlive, resumed);
        }

        [Fact]
        public void EachSideTutorialStartsWhenItsConditionHoldsAndIsNotShownAgain()
        {
            string folder = World.NewDataFolder();
            World.Run(SideTutorials, folder);
            World.Run(NoTutorialOnTheNextStart, folder);
        }

        private static void MainTutorial()
        {
            World.StartToMap();
            List<int> saved = new List<int>();
            // Records the saved main step at each completion, so both the order of saves and any
            // repeated save can be checked.
            TutorialManager.TutorialStepCompleteEvent += () => saved.Add(PlayerPrefs.GetInt("@@tutorial", 0));
            bool? survived = null;
            // Captured when the battle ends: true only if the squad was still alive then.
            GameManager.OnGameFinished += () => survived = !GameManager.Instance.GameMode.MainSnake.IsDead;

            // Round is null until the tutorial battle exists, hence the null-conditional check
            // while the map and the first steps play out.
            Assert.True(Play(() => Round?.firstEnemy.Model != null, 3000));
            AheadOfTheSquad(Round.firstEnemy);
            Assert.True(Play(() => Round.secondEnemy.Model != null, 600));
            AheadOfTheSquad(Round.secondEnemy);
            Assert.True(Play(() => PlayerPrefs.GetInt("tutorial_completed", 0) == 1, 3000));
            // Distinct collapses repeated saves, so this checks that steps one to six were saved
            // in that order, while the next line allows step four to be saved only once.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, saved.Distinct());
            Assert.Single(saved, 4);
            Assert.True(survived);
            Assert.True(Data.Characters.HasCharacterById("SCIENTIST"));
            Assert.False(Data.Characters.GetCharacterById("AARAV_BARISTA").IsDead());
            Assert.True(Data.Characters.HasCharacterMoreThanLevel1());
            Assert.Equal(new[] { "CONTAINER_TUTORIAL_MAYORGIFT1", "CONTAINER_TUTORIAL_MAYORGIFT2", "CONTAINER_TUTORIAL_MAYORGIFT3" },
                Data.Parcels.Parcels.Select(_parcel => _parcel.ContainerName).Where(_name => _name.StartsWith("CONTAINER_TUTORIAL")));
            Assert.IsType<RollPanel>(ScreenController.Instance.GetTop());
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>
        /// The player leaves as the revive lesson starts; the dead character's time runs out before
        /// the next start.
        /// </summary>
        private static void ToTheReviveLesson()
        {
            World.StartToMap();
            // Step three saved means the revive lesson is next; the run ends here, as if the
            // player quit.
            Assert.True(Play(() => PlayerPrefs.GetInt("@@tutorial", 0) == 3, 6000));
            // Saving the resurrected character makes the next start find it alive, which is what
            // the lesson waits for.
            Data.Characters.GetCharacterById("AARAV_BARISTA").Resurrect();
            Singleton<PlayerData>.Instance.SaveAll();
        }

        /// <summary>The lesson ends at once, a single time, and hands on to step five.</summary>
        private static void TheReviveLessonResumedWithTheCharacterAlive()
        {
            List<int> saved = new List<int>();
            // Subscribed before the start, so a completion that happens during boot is not missed.
            TutorialManager.TutorialStepCompleteEvent += () => saved.Add(PlayerPrefs.GetInt("@@tutorial", 0));
            World.StartToMap();
            Engine.RunFrames(10);
            // Exactly one save, of step four, within ten frames: the lesson completed without any
            // player input.
            Assert.Equal(new[] { 4 }, saved);
            Assert.IsType<TutorialStep5>(TutorialManager.Step);
            Assert.IsType<TutorialPanel>(ScreenController.Instance.GetTop());
        }

        /// <summary>
        /// Null when there is no GameManager or the mode is not the tutorial one.
        /// </summary>
        private static TutorialGameMode Round => GameManager.Instance?.GameMode as TutorialGameMode;

        /// <summary>The scripted enemy stands on the squad's way, a few tiles ahead of its head.</summary>
        private static void AheadOfTheSquad(BaseActor _enemy)
        {
            BaseActor head = Round.MainSnake.HeadActor;
            // Measured from where the head is moving to, not where it stands, so a head between
            // tiles still lines up.
            Vector2 ahead = _enemy.CurrentPosition - head.TargetPosition;
            Assert.Equal(head.ForwardDirection, ahead.normalized);
            // Between 64 and 256 units inclusive: ahead, but not on top of the head and not far
            // off.
            Assert.InRange(ahead.magnitude, 64f, 256f);
        }

        private static void NoMainTutorialOnTheNextStart()
        {
            World.StartToMap();
            Assert.Equal(6, PlayerPrefs.GetInt("@@tutorial", 0));
            // When no step is running, Step is null and the null type passes this check as well.
            Assert.DoesNotContain(TutorialManager.Step?.GetType(), MainSteps);
        }

        /// <summary>
        /// A player past the main tutorial with no team name: esports 1 and 2 at once, then the xp,
        /// jobs and store tutorials as a level-up, a finished job and a short wallet come, each
        /// started when the map shows again.
        /// </summary>
        private static void SideTutorials()
        {
            // Main tutorial marked done while the side keys stay unset, so the esports tutorial
            // starts at once.
            World.StartPastTutorial(false);
            Assert.IsType<TutorialStepEsport>(TutorialManager.Step);
            // The name prompt is answered by Play's input-popup branch, which types "Tester".
            Assert.True(Play(() => Singleton<PlayerData>.Instance.AccountManager.DisplayName == "Tester", 600));
            ESportPanelNew esports = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
            // Filling all four slots of the selected tab is what moves the tutorial on to its
            // second esports step.
            for (int slot = 0; slot < 4; slot++)
            {
                World.PickSquadMember(esports.SelectedESportTab, slot);
            }
            Assert.IsType<TutorialStepEsport2>(TutorialManager.Step);
            // Counts kept from before the reward so that only the reward's own amounts are
            // compared.
            Cash cash = Data.Cash;
            int tickets = Data.Tickets.GetTicketsCount(TicketType.ESport_1);
            Assert.True(Play(() => ScreenController.Instance.GetTop() is ESportRewardPanel, 600));
            Assert.Equal((1, "Completed"), (PlayerPrefs.GetInt("@@tutorialStep2", 0), PlayerPrefs.GetString("@@tutorialStep2Current")));
            // The tutorial match pays 135 coins, 6 gems and one ESport_1 ticket on top of the
            // earlier balance.
            Assert.Equal((cash.Coins + 135, cash.Gems + 6, tickets + 1), (Data.Cash.Coins, Data.Cash.Gems, Data.Tickets.GetTicketsCount(TicketType.ESport_1)));
            Assert.Contains(Data.Parcels.Parcels, _parcel => _parcel.ContainerName == "CONTAINER_1");
            ((ESportRewardPanel)ScreenController.Instance.GetTop()).OnCollectButton();
            Assert.True(Play(() => ScreenController.Instance.GetTop() == esports, 600));

            // Added XP alone starts nothing; the XP tutorial begins only when the back button
            // returns to the map.
            Data.AddXp(150, AddRewardReason.EndBattle);
            esports.OnClickBackButton();
            Assert.IsType<TutorialStepXp>(TutorialManager.Step);
            Assert.True(Play(() => ScreenController.Instance.GetTop() is CityMapPanel, 600));
            Assert.Equal(1, PlayerPrefs.GetInt("@@tutorialXp", 0));
            // No finished job and a full wallet: neither the jobs nor the store tutorial followed.
            Assert.IsType<TutorialStepXp>(TutorialManager.Step);

            ActiveJobModel job = Data.Jobs.ActiveJobs[0];
            // Adding the whole objective value finishes the job in one step.
            job.AddProgress(job.ObjectiveValue);
            // Opening esports and going back shows the map again, which is when the side tutorials
            // are checked.
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnESportButtonClicked();
            ScreenController.Instance.GetExistPanel<ESportPanelNew>().OnClickBackButton();
            Assert.IsType<TutorialStepJobs>(TutorialManager.Step);
            Assert.True(Play(() => PlayerPrefs.GetInt("@@tutorialJobs", 0) == 1, 600));
            // The finished job left the active list while the jobs tutorial played.
            Assert.DoesNotContain(job, Data.Jobs.ActiveJobs);

            // Takes away all but 20 coins; for example, with 500 coins, 480 are removed.
            Data.RemoveCash(new Cash(Data.Cash.Coins - 20, 0));
            ScreenController.Instance.GetExistPanel<JobsPanel>().OnCloseButton();
            Assert.IsType<TutorialStepStore>(TutorialManager.Step);
            Assert.Equal(1, PlayerPrefs.GetInt("@@tutorialStore", 0));
            Assert.True(Play(() => ScreenController.Instance.GetTop() is CityMapPanel, 600));
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void NoTutorialOnTheNextStart()
        {
            World.StartToMap();
            Assert.Null(TutorialManager.Step);
            Assert.IsType<CityMapPanel>(ScreenController.Instance.GetTop());
        }

        /// <summary>
        /// Runs frames until _done, each frame doing what a player does with what is on top.
        /// </summary>
        private static bool Play(Func<bool> _done, int _maxFrames)
        {
            // The condition is tested before every frame, so a condition that already holds runs
            // no frames.
            for (int i = 0; i < _maxFrames && !_done(); i++)
            {
                Engine.Tick();
                BasePanel top = ScreenController.Instance.GetTop();
                InputPopupPanel input = ScreenController.Instance.GetExistPanel<InputPopupPanel>();
                // The tutorial branches come first; a duplicate panel or the name popup is handled
                // only when no tutorial overlay is on top.
                if (top is TutorialPanel tutorial && (Shown(tutorial, "continueButton") || Shown(tutorial, "pointer")))
                {
                    tutorial.OnTutorialButtonClick();
                }
                else if (top is TutorialPanel && Shown(top, "gesture"))
                {
                    // The gesture's z rotation in degrees gives the swipe direction; for example,
                    // 90 becomes π/2, an upward swipe.
                    Swipe(top.transform.Find("gesture").localRotation.eulerAngles.z * Mathf.Deg2Rad);
                }
                else if (top is ActorDublicatePanel dublicates)
                {
                    dublicates.OnCloseClick();
                }
                else if (input != null)
                {
                    // "inputFiled" is the popup's own field name, read through the Get helper.
                    Get<TMP_InputField>(input, "inputFiled").text = "Tester";
                    input.OnOk();
                }
            }
            // Checked once more after the loop, so a condition met on the last frame still counts
            // as success.
            return _done();
        }

        private static bool Shown(BasePanel _panel, string _part)
        {
            Transform part = _panel.transform.Find(_part);
            // Uses activeInHierarchy, so a part whose parent is hidden counts as not shown.
            return part != null && part.gameObject.activeInHierarchy;
        }

        private static void Swipe(float _angle)
        {
            Vector2 from = new Vector2(Screen.width / 2, Screen.height / 2);
            // Starts at the centre of the screen. Each touch phase gets its own frame so input
            // handling sees the begin and the end separately.
            Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
            Engine.Tick();
            // Ends 200 pixels from the start along the angle, measured counterclockwise from the
            // right.
            Input.SetTouches(new Touch { position = from + new Vector2(Mathf.Cos(_angle), Mathf.Sin(_angle)) * 200, phase = TouchPhase.Ended });
            Engine.Tick();
            // Clears all touches so no finger is left on the screen for later frames.
            Input.SetTouches();
        }

    }
}
