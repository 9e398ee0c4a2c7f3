using System;
using System.IO;
using System.Linq;
using Play;
using SYRIVO.GameShared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J2: the offline start, from the Splash scene as play loads it, initializes a new player who owns a
    // starting market, loads the Main scene and shows the player's cash and customers in the top bar.
    [Collection("Host")]
    public class StartTests
    {
        [Fact]
        public void OfflineStartInitializesANewPlayerWithAStartingMarket()
        {
            GameStart.Start(new[] { "--offline" });
            Host.RunUntil(null, 1); // the top bar's counters finish counting
            var screen = Host.TextsOnScreen();

            Assert.Empty(Host.Exceptions);
            Assert.True(InitializationProgress.Instance == null);
            Assert.DoesNotContain(screen, t => t.Key.StartsWith("InitializationProgress"));
            AreaData market = Assert.Single(GameProgress.Current.Markets);
            Assert.True(Economy.Model.OwnsArea(market.Code));
            Assert.Equal(Format.Money(GameProgress.Current.Cash), screen.Single(t => t.Key == "TopBar/TopPanel/CashText").Value);
            Assert.Equal(Format.Customers(GameProgress.Current.Customers), screen.Single(t => t.Key == "TopBar/TopPanel/CustomersText").Value);
        }
    }
}
