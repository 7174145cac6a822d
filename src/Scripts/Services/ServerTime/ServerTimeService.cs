/*
 * Keeps an offset between the device clock and server time so that CurrentTime follows the server
 * clock. GetServerTime refreshes the offset, logging in again when the client is logged out, and
 * raises start, success or failure events. A change in internet reachability triggers a refresh,
 * while regaining focus only clears IsInitialized.
 */
using System;
using System.Collections.Generic;
using Scripts.Extensions;
using Scripts.Services.InternetReachability;
using UnityEngine;

namespace Scripts.Services.ServerTime
{
    using PlayerData = global::PlayerData;
    public class ServerTimeService : Scripts.Core.Types.SingletonMonoBehaviour<ServerTimeService>
    {
        /// <summary>
        /// Starts as local minus UTC, so before any sync CurrentTime equals DateTime.Now minus that
        /// offset, which is UTC.
        /// </summary>
        private TimeSpan correction = DateTime.Now - DateTime.UtcNow;
        public event Action StartReceiveTimeEvent;
        public event Action ServerTimeReceivedEvent;
        public event Action ServerTimeFailEvent;

        public bool IsInitialized { get; private set; }

        public long UtcCurrentTime
        {
            get
            {
                return TimeUtil.GetTimeFromDateInSeconds(CurrentTime);
            }
        }

        public DateTime CurrentTime
        {
            get
            {
                return DateTime.Now - correction;
            }
        }

        /// <summary>
        /// Days from each weekday to the following Sunday, so a week ends on Sunday at 23:59:59; a
        /// Wednesday adds 4 days.
        /// </summary>
        private readonly Dictionary<DayOfWeek, int> addDaysMap = new Dictionary<DayOfWeek, int>
        {
            {DayOfWeek.Monday, 6},
            {DayOfWeek.Tuesday, 5},
            {DayOfWeek.Wednesday, 4},
            {DayOfWeek.Thursday, 3},
            {DayOfWeek.Friday, 2},
            {DayOfWeek.Saturday, 1},
            {DayOfWeek.Sunday, 0},
        };

        public void OnEnable()
        {
            InternetReachabilityService.Instance.ChangeEvent += OnInternetReachabilityChange;
        }

        public void OnDisable()
        {
            InternetReachabilityService.Instance.ChangeEvent -= OnInternetReachabilityChange;
        }

        public long UtcEndDayTime
        {
            get
            {
                // Built from CurrentTime's calendar date with the time set to 23:59:59, the last
                // second of that day.
                DateTime utcDateTime = new DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 23, 59, 59);
                return TimeUtil.GetTimeFromDateInSeconds(utcDateTime);
            }
        }

        public long UtcEndWeekTime
        {
            get
            {
                int addDaysCount = addDaysMap[CurrentTime.DayOfWeek];
                DateTime utcDateTime = new DateTime(CurrentTime.Year, CurrentTime.Month, CurrentTime.Day, 23, 59, 59).AddDays(addDaysCount);
                return TimeUtil.GetTimeFromDateInSeconds(utcDateTime);
            }
        }

        void OnApplicationFocus(bool isfocus)
        {
            if (isfocus)
            {
                // Only marks the time as stale on regaining focus; no refetch starts until
                // GetServerTime is called.
                IsInitialized = false;
            }
        }

        private void OnInternetReachabilityChange()
        {
            GetServerTime();
        }

        public void GetServerTime()
        {
            // Cleared before any check, so IsInitialized stays false after an offline or failed
            // attempt.
            IsInitialized = false;
            StartReceiveTimeEvent.SafeInvoke();

            if (!InternetReachabilityService.Instance.IsInternetReachable)
            {
                ServerTimeFailEvent.SafeInvoke();
                return;
            }

            if (PlayfabWrapper.IsClientLoggedIn())
            {
                GetServerTimeInternal();
            }
            else
            {
                // Relogin's success callback takes no arguments, so GetServerTimeInternal can be
                // passed to it directly.
                PlayerData.Instance.Relogin(
                    GetServerTimeInternal, 
                    () =>
                    {
                        Logger.Log(LogMode.Error, LoggerLogType.Playfab, "Relogin failedCallback No internet connection");
                        ServerTimeFailEvent.SafeInvoke();
                    });
            }
        }

        private void GetServerTimeInternal()
        {

            try
            {
                PlayfabWrapper.GetTime(0, result =>
                {
                    IsInitialized = true;
                    // With correction = Now - serverTime, CurrentTime becomes serverTime plus the
                    // time elapsed since; if the device is 30 s ahead, correction is 30 s.
                    correction = DateTime.Now - result.Time;
                    ServerTimeReceivedEvent.SafeInvoke();
                }, (PlayFab.PlayFabError error) =>
                {
                    IsInitialized = false;
                    ServerTimeFailEvent.SafeInvoke();
                });
            }
            catch
            {
                // Covers exceptions thrown synchronously by the GetTime call itself, as opposed to
                // errors reported through its error callback.
                ServerTimeFailEvent.SafeInvoke();
            }
        }
    }
}
