using System;
using System.Reflection;
using Scripts.Core.Types;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ShopEsportsTests
    {
        [Fact]
        public void Probe()
        {
            World.Run(ProbeBody);
        }

        private static void ProbeBody()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Engine.RunFrames(120);
            Console.WriteLine("TOP " + ScreenController.Instance.GetTop());
            Console.WriteLine("ERR " + string.Join("\n", Engine.LoggedErrors));
            Console.WriteLine("login " + AccountManager.UserLogedIn + " name " + Singleton<PlayerData>.Instance.AccountManager.DisplayName);
            var dm = Singleton<PlayerData>.Instance.DataModel;
            Console.WriteLine("cash " + dm.Cash + " tickets " + dm.Tickets.GetTicketsCount(TicketType.ESport_1) + " chars " + dm.Characters.Characters.Count);
        }
    }
}
