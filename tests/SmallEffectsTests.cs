using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J105: the small effects, each run once in the engine stand-in as its code says.</summary>
    public class SmallEffectsTests
    {
        [Fact]
        public void VariableStateTestResetsTheSharedSpeedToTen()
        {
            using var world = new World();
            VariableState.Clear();
            var speed = new FloatVariableState("PlayerMoveSpeed", 3);

            new GameObject("Speed").AddComponent<VariableStateTest>();

            Assert.Same(speed, VariableState.Get<FloatVariableState>("PlayerMoveSpeed"));
            Assert.Equal(10f, speed.Value);
        }
    }
}
