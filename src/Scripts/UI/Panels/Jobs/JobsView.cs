/*
 * Builds and maintains the rows of the jobs list from the sorting helper's lists, and gates row
 * interaction on server time. Player-data, level-up and tutorial events schedule a refresh after
 * the frame. Each refresh first looks for rows whose job or empty slot disappeared and plays their
 * claim animations. Only when none are running does it rebuild rows in the order completed,
 * active, expired, with hot jobs before slots in each group. Rows become interactive once server
 * time arrives; they are deactivated on failure or on any reachability change, and the connection
 * notice shows meanwhile.
 */
using System;
using System.Collections;
using System.Linq;
using Scripts.Core.Types;
using Scripts.Extensions;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Slot;
using Scripts.Services.InternetReachability;
using Scripts.Services.ServerTime;
using UnityEngine;

namespace Scripts.UI.Panels.Jobs
{
    using PlayerData = global::PlayerData;
    public class JobsView : MonoBehaviour
    {
        [SerializeField] private JobsViewSpawner viewSpawner;
        [SerializeField] private ConnectionRequiredView connectionRequiredView;

        public event Action<bool> UpdateViewEvent;

        /// <summary>
        /// Count of row claim animations still running. While it is above zero UpdateView does
        /// nothing; each CompleteClaimAnimation decrements it and retries, so the rebuild happens
        /// after the last one finishes.
        /// </summary>
        private int waitingCompleteAnimations;
        private bool isActivated = false;
        /// <summary>
        /// The job tutorial forces rows active even without server time.
        /// </summary>
        private bool IsActivated => isActivated || TutorialManager.IsJobTutorial;
        
        private readonly JobsSortingHelper jobsSortingHelper = new JobsSortingHelper();
        /// <summary>
        /// Rows created on the first rebuild skip the appear animation; rows created later play it.
        /// </summary>
        private bool isFirstUpdateView = true;

        // Monobehaviour methods
        //=========================
        
        private void Awake()
        {

        }

        /// <summary>
        /// The list is drawn before the listeners attach. The server time request is then made, and
        /// its success or failure arrives through the listeners added just above.
        /// </summary>
        private void OnEnable()
        {
            UpdateView();
            AddServerTimeListemers();

            ServerTimeService.Instance.GetServerTime();
            Singleton<PlayerData>.Instance.LoadAllLocalDataEvent += OnLoadAllLocalData;
            Singleton<PlayerData>.Instance.DataModel.Jobs.UpdateActiveJobSlotsEvent += UpdateOnNextFrame;
            Singleton<PlayerData>.Instance.DataModel.Jobs.UpdateAvailableJobSlotsEvent += UpdateOnNextFrame;
            Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.LevelUpEvent += UpdateOnNextFrame;
            TutorialManager.JobTutoriaCompleteEvent += UpdateOnNextFrame;

            InternetReachabilityService.Instance.ChangeEvent += OnChangeInternetReachability;
        }

        private void OnDisable()
        {
            Singleton<PlayerData>.Instance.LoadAllLocalDataEvent -= OnLoadAllLocalData;
            Singleton<PlayerData>.Instance.DataModel.Jobs.UpdateActiveJobSlotsEvent -= UpdateOnNextFrame;
            Singleton<PlayerData>.Instance.DataModel.Jobs.UpdateAvailableJobSlotsEvent -= UpdateOnNextFrame;
            Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.LevelUpEvent -= UpdateOnNextFrame;
            TutorialManager.JobTutoriaCompleteEvent -= UpdateOnNextFrame;
            
            InternetReachabilityService.Instance.ChangeEvent -= OnChangeInternetReachability;
            
            RemoveServerTimeListemers();
        }

        /// <summary>
        /// Removing before adding keeps at most one subscription on the Jobs model reached after
        /// the load; a refresh is then scheduled.
        /// </summary>
        private void OnLoadAllLocalData()
        {
            Singleton<PlayerData>.Instance.DataModel.Jobs.UpdateActiveJobSlotsEvent -= UpdateOnNextFrame;
            Singleton<PlayerData>.Instance.DataModel.Jobs.UpdateAvailableJobSlotsEvent -= UpdateOnNextFrame;
            
            Singleton<PlayerData>.Instance.DataModel.Jobs.UpdateActiveJobSlotsEvent += UpdateOnNextFrame;
            Singleton<PlayerData>.Instance.DataModel.Jobs.UpdateAvailableJobSlotsEvent += UpdateOnNextFrame;
            
            UpdateOnNextFrame();
        }

        /// <summary>
        /// Rows are deactivated on every reachability change. When the connection is back, the
        /// listeners are attached again so the next server time result can reactivate the rows.
        /// </summary>
        private void OnChangeInternetReachability()
        {
            if (InternetReachabilityService.Instance.IsInternetReachable) {
                AddServerTimeListemers();
            }
            
            DeactivateItems();
        }

        private void AddServerTimeListemers()
        {
            if (ServerTimeService.Instance == null) {
                return;
            }
            
            // Removing first prevents a double subscription when this runs while the listeners are
            // still attached.
            RemoveServerTimeListemers();

            ServerTimeService.Instance.ServerTimeReceivedEvent += ActivateItems;
            ServerTimeService.Instance.ServerTimeFailEvent += DeactivateItems;
        }

        private void RemoveServerTimeListemers()
        {
            if (ServerTimeService.Instance == null) {
                return;
            }
            
            ServerTimeService.Instance.ServerTimeReceivedEvent -= ActivateItems;
            ServerTimeService.Instance.ServerTimeFailEvent -= DeactivateItems;
        }

        /// <summary>
        /// Each call starts its own coroutine, so several events in one frame lead to several
        /// refreshes after it.
        /// </summary>
        private void UpdateOnNextFrame()
        {
            StartCoroutine(UpdateOnNextFrameCoroutine());
        }

        private IEnumerator UpdateOnNextFrameCoroutine()
        {
            yield return new WaitForEndOfFrame();
            UpdateView();
        }

        /// <summary>
        /// The listeners are dropped after the first success, so later server time results do not
        /// reactivate rows until AddServerTimeListemers runs again.
        /// </summary>
        private void ActivateItems()
        {
            this.isActivated = true;
            RemoveServerTimeListemers();
            viewSpawner.ActiveItems.ForEach(e => {
                e.SetActive(IsActivated);
            });

            UpdateViewEvent.SafeInvoke(true);

            this.connectionRequiredView.ShowVisible(false);
        }

        private void DeactivateItems()
        {
            this.isActivated = false;
            viewSpawner.ActiveItems.ForEach(e => {
                e.SetActive(IsActivated);
            });
            
            UpdateViewEvent.SafeInvoke(false);

            this.connectionRequiredView.ShowVisible(true);
        }

        /// <summary>
        /// In the first pass, Initialize diffs against the last pass. Any row whose empty slot or
        /// job disappeared is registered as animated and starts its claim animation, which ends in
        /// CompleteClaimAnimation.
        /// </summary>
        private void UpdateView()
        {
            if (this.waitingCompleteAnimations > 0) {
                return;
            }
            
            this.jobsSortingHelper.Initialize();

            var items = viewSpawner.ActiveItems;
            for (int i = 0; i < items.Count; i++) {
                // A slot row is matched through its slot index. When it holds a job, that job is
                // registered so the helper keeps classifying the slot by it during the animation.
                if (items[i].JobSlot != null && jobsSortingHelper.RemovedSlots.Contains(items[i].JobSlot.Index)) {
                    var item = items[i];

                    if (items[i].ActiveJob != null) {
                        jobsSortingHelper.AddAnimatedJob(items[i].ActiveJob);

                    } else if (items[i].JobSlot != null) {
                        jobsSortingHelper.AddAnimatedSlot(items[i].JobSlot);
                    }
                    
                    waitingCompleteAnimations++;
                    // The row is copied so each callback keeps its own row even after the list
                    // shifts.
                    items[i].PlayClaimAnimation(() =>
                    {
                        CompleteClaimAnimation(item);
                    });

                    continue;
                }

                if (items[i].ActiveJob != null && jobsSortingHelper.RemovedJobs.Contains(items[i].ActiveJob.Id)) {
                    var item = items[i];
                    waitingCompleteAnimations++;
                    jobsSortingHelper.AddAnimatedJob(items[i].ActiveJob);
                    items[i].PlayClaimAnimation(() =>
                    {
                        CompleteClaimAnimation(item);
                    });

                    continue;
                }
            }

            // Any animation started above defers the rebuild to its completion callback.
            if (this.waitingCompleteAnimations > 0) {
                return;
            }

            // Initialize runs again so the category lists reflect the current data; its diff is
            // taken against the state the first pass just stored.
            this.jobsSortingHelper.Initialize();
            
            // Each row is moved to the last sibling as it is updated, so this call order sets the
            // on-screen order.
            CreateJobs(jobsSortingHelper.CompletedHotJobs);
            CreateSlots(jobsSortingHelper.CompletedJobSlots);

            CreateJobs(jobsSortingHelper.ActiveHotJobs);
            CreateSlots(jobsSortingHelper.ActiveJobSlots);
            
            CreateJobs(jobsSortingHelper.ExpiredHotJobs);
            CreateSlots(jobsSortingHelper.ExpiredJobSlots);

            isFirstUpdateView = false;
        }

        /// <summary>
        /// The row is unregistered from the animated lists and flushed back to the spawner before
        /// the retry. The rebuild can then create a fresh row for whatever now occupies the slot.
        /// </summary>
        private void CompleteClaimAnimation(JobItemView jobItemView)
        {
            waitingCompleteAnimations--;

            if (jobItemView.ActiveJob != null) {
                jobsSortingHelper.RemoveAnimatedJob(jobItemView.ActiveJob);
                
            } else if (jobItemView.JobSlot != null) {
                jobsSortingHelper.RemoveAnimatedSlot(jobItemView.JobSlot);
            }
            
            viewSpawner.Flush(jobItemView);
            UpdateView();
        }

        private void CreateJobs(System.Collections.Generic.List<ActiveJobModel> activeJobs)
        {
            for (int i = 0; i < activeJobs.Count; i++) {
                UpdateOrCreateActiveJob(activeJobs[i]);
            }
        }

        private void CreateSlots(System.Collections.Generic.List<JobSlotModel> slots)
        {
            for (int i = 0; i < slots.Count; i++) {
                UpdateOrCreateSlot(slots[i]);
            }
        }

        /// <summary>
        /// An existing row is refreshed only when it is not animating. A new row comes from the
        /// spawner and plays the appear animation, except on the first rebuild.
        /// </summary>
        private void UpdateOrCreateActiveJob(ActiveJobModel activeJob)
        {
            var jobItem = GetJobItem(activeJob);
            
            if (jobItem == null) {
                jobItem = viewSpawner.GetItem();
                jobItem.Initialize(activeJob, !isFirstUpdateView);
                
            } else if (!jobItem.IsWaitAnimation) {
                jobItem.UpdateView();
            }
            
            jobItem.transform.SetAsLastSibling();
            jobItem.SetActive(IsActivated);
        }

        private void UpdateOrCreateSlot(JobSlotModel slot)
        {
            var slotItem = GetJobItem(slot);
            var jobModel = Singleton<PlayerData>.Instance.DataModel.Jobs.GetActiveJobInSlot(slot.Index);
            
            if (slotItem == null) {
                slotItem = viewSpawner.GetItem();
                slotItem.Initialize(slot, jobModel, !isFirstUpdateView);
                
            } else if (!slotItem.IsWaitAnimation) {
                // A row created for an empty slot is reinitialized once the slot gets a job, so it
                // switches to the job view.
                if (slotItem.ActiveJob == null && jobModel != null) {
                    slotItem.Initialize(slot, jobModel, !isFirstUpdateView);
                    
                } else if (waitingCompleteAnimations == 0) {
                    slotItem.UpdateView();
                }
            }
            
            slotItem.transform.SetAsLastSibling();
            slotItem.SetActive(IsActivated);
        }

        private JobItemView GetJobItem(ActiveJobModel activeJob)
        {
            var items = viewSpawner.ActiveItems;
            for (int i = 0; i < items.Count; i++) {
                if (items[i].ActiveJob != null && items[i].ActiveJob.Id == activeJob.Id) {
                    return items[i];
                }
            }

            return null;
        }

        private JobItemView GetJobItem(JobSlotModel jobSlot)
        {
            var items = viewSpawner.ActiveItems;
            for (int i = 0; i < items.Count; i++) {
                if (items[i].JobSlot != null && items[i].JobSlot.Index == jobSlot.Index) {
                    return items[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the completed row nearest the top, the one with the smallest sibling index, or
        /// null when no row is completed.
        /// </summary>
        public JobItemView GetCompletedJobSlot()
        {
            JobItemView completedJobSlot = null;
            
            int minSibling = int.MaxValue;
            foreach (var job in viewSpawner.ActiveItems) {
                int siblingIndex = job.transform.GetSiblingIndex();
                if (job.IsJobCompleted() && siblingIndex < minSibling) {
                    minSibling = siblingIndex;
                    completedJobSlot = job;
                }
            }

            return completedJobSlot;
        }
    }
}
