using System.Linq;
using Entities;
using UIs.HUD;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>The tower-defence round of the host's scene "TowerDefence", played with clicks.</summary>
    public class TowerDefenceTests
    {
        static int Coins => VariablesHandler.Coin.Value;

        static World Round()
        {
            var world = new World();
            Engine.LoadSceneNow(Host.Scenes.TowerDefence);
            return world;
        }

        /// <summary>A left click on the object's point of the screen.</summary>
        static void ClickOn(Component target)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
            Input.TapKey(KeyCode.Mouse0);
            Engine.Step();
        }

        /// <summary>Clicks the placement, then the card in the build panel, and waits out the build time.</summary>
        static Tower BuildTower()
        {
            ClickOn(Object.FindObjectOfType<TowerPlacement>());
            Assert.True(UIInput.Click(GameObject.Find("Card")));
            World.RunUntil(() => Object.FindObjectOfType<Tower>(), 5, "the tower");
            return Object.FindObjectOfType<Tower>();
        }

        [Fact]
        public void ATowerShootsBothWavesDown()
        {
            using var world = Round();
            BuildTower();
            Assert.Equal(200 - 70, Coins);

            World.RunUntil(() => Object.FindObjectsOfType<Healthbar>().Any(b => b.transform.GetChild(0).gameObject.activeSelf), 10, "a hit health bar");
            World.RunUntil(() => VariablesHandler.WaveCount.Value == 3, 60, "both waves");

            // Six kills of three coins each (wave 2 reuses the pooled entities), none reached the path's end.
            Assert.Equal(130 + 6 * 3, Coins);
            Assert.Equal(20, VariablesHandler.Heart.Value);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void AnUndefendedWaveCostsHeartsAndStillEnds()
        {
            using var world = Round();
            World.RunUntil(() => VariablesHandler.WaveCount.Value == 2, 30, "the second wave");

            Assert.Equal(17, VariablesHandler.Heart.Value);
            Assert.Equal(200, Coins);
            Assert.Equal(3, Object.FindObjectsOfType<Entity2D>(true).Length);
        }

        [Fact]
        public void TheTowerPanelUpgradesAndRemovesATower()
        {
            using var world = Round();
            Tower tower = BuildTower();
            ClickOn(tower);

            Assert.True(UIInput.Click(GameObject.Find("Upgrade")));
            Engine.Step();
            Tower upgraded = Object.FindObjectOfType<Tower>();
            Assert.Single(Object.FindObjectsOfType<Tower>());
            Assert.False(upgraded.AllowUpgrade);
            Assert.True(upgraded.Property.FireRateRange.y < tower.Property.FireRateRange.y);
            Assert.Equal(130 - 84, Coins);

            Assert.True(UIInput.Click(GameObject.Find("Upgrade")));
            Assert.Equal(46, Coins);

            Assert.True(UIInput.Click(GameObject.Find("Remove")));
            Engine.Step();
            Assert.Null(Object.FindObjectOfType<Tower>());
            Assert.True(Object.FindObjectOfType<TowerPlacement>());
            Assert.Equal(46 + 42, Coins);
        }
    }
}
